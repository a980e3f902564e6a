/*
 * Animates a mesh as a rolling wave. Start caches the original vertices, and each Update rebuilds
 * them with a sine-based height driven by time plus each vertex's x and z, then recomputes
 * normals.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class FloatingWater : MonoBehaviour
{
    public float waveHeight = 0.3f;
    public float waveSpeed = 1f;
    public float waveScale = 1f;

    private Vector3[] baseVertices;
    private Mesh mesh;

    void Start()
    {
        mesh = GetComponent<MeshFilter>().mesh;
        baseVertices = mesh.vertices;
    }

    void Update()
    {
        Vector3[] vertices = new Vector3[baseVertices.Length];

        for (int i = 0; i < vertices.Length; i++)
        {
            Vector3 vertex = baseVertices[i];
            float wave = Mathf.Sin(Time.time * waveSpeed + vertex.x * waveScale + vertex.z * waveScale);
            // Height is replaced rather than offset, so original y values are lost and vertices
            // range between ±waveHeight.
            vertex.y = wave * waveHeight;
            vertices[i] = vertex;
        }

        mesh.vertices = vertices;
        mesh.RecalculateNormals();
    }
}
