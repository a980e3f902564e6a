// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using System;

namespace UnityEngine
{
    /// <summary>Mesh geometry: its vertices, handed out and taken in as copies.</summary>
    public class Mesh : Object
    {
        private Vector3[] vertexData = new Vector3[0];

        /// <summary>The mesh filter this mesh is the own instance of, if any.</summary>
        [NonSerialized] internal MeshFilter owner;

        public Vector3[] vertices
        {
            get { return (Vector3[])vertexData.Clone(); }
            set { vertexData = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        /// <summary>Nothing to do: there are no normals kept and nothing is lit or drawn.</summary>
        public void RecalculateNormals() { }
    }

    /// <summary>Holds an object's mesh; reading mesh gives this filter its own copy, made on first read.</summary>
    public class MeshFilter : Component
    {
        private Mesh current;

        /// <summary>The host gives the filter its mesh with the setter.</summary>
        public Mesh mesh
        {
            get
            {
                if (current == null || ReferenceEquals(current.owner, this)) return current;
                Mesh own = new Mesh { name = current.name + " Instance", vertices = current.vertices };
                own.owner = this;
                current = own;
                return own;
            }
            set { current = value; }
        }
    }
}
