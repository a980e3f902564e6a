// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A named set of shader properties: the ones it was made with (HasProperty), and the colours
    /// and floats set on it. A colour never set reads white, a float never set reads 0.
    /// </summary>
    public class Material : Object
    {
        private List<string> properties = new List<string>();
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private HashSet<string> keywords = new HashSet<string>();

        /// <summary>The renderer this material is the own instance of, if any.</summary>
        [NonSerialized] internal Renderer owner;

        private Material() { }

        /// <summary>For the host: a material with a name and the shader properties it has (e.g. "_Color", "_Emission").</summary>
        public Material(string name, params string[] properties)
        {
            this.name = name;
            this.properties.AddRange(properties);
        }

        /// <summary>A copy of another material: its name, properties, values and keywords.</summary>
        public Material(Material source)
        {
            name = source.name;
            properties.AddRange(source.properties);
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            keywords = new HashSet<string>(source.keywords);
        }

        /// <summary>The "_Color" property.</summary>
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public bool HasProperty(string name) => properties.Contains(name);
        public Color GetColor(string name) => colors.TryGetValue(name, out Color value) ? value : Color.white;
        public void SetColor(string name, Color value) => colors[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;
        public void SetFloat(string name, float value) => floats[name] = value;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);

        /// <summary>Sets every colour and float that either material has to their blend at t (clamped to 0..1).</summary>
        public void Lerp(Material start, Material end, float t)
        {
            HashSet<string> colorNames = new HashSet<string>(start.colors.Keys);
            colorNames.UnionWith(end.colors.Keys);
            HashSet<string> floatNames = new HashSet<string>(start.floats.Keys);
            floatNames.UnionWith(end.floats.Keys);

            // Each property is read from start and end before it is set, so this material may be
            // start or end itself.
            foreach (string key in colorNames) colors[key] = Color.Lerp(start.GetColor(key), end.GetColor(key), t);
            foreach (string key in floatNames) floats[key] = Mathf.Lerp(start.GetFloat(key), end.GetFloat(key), t);
        }
    }
}
