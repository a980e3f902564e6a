/*
 * Makes a light flicker like fire by driving its intensity, range and colour from one smooth
 * Perlin noise value each frame. A random start offset keeps several lights out of step with each
 * other.
 */
using UnityEngine;

public class FireFlicker : MonoBehaviour
{
    [Header("Intensity Settings")]
    public float minIntensity = 2f;
    public float maxIntensity = 4f;

    [Header("Range Settings")]
    public float minRange = 5f;
    public float maxRange = 7f;

    [Header("Flicker Speed")]
    public float flickerSpeed = 5f;

    [Header("Color Settings")]
    public Color colorA = new Color(1f, 0.5f, 0.1f);
    public Color colorB = new Color(1f, 0.3f, 0f);

    public Light fireLight;
    private float randomOffset;

    void Start()
    {
        randomOffset = Random.Range(0f, 100f);
    }

    void Update()
    {
        // The noise is sampled along a line at y = 0. Because all three properties share the same
        // t, a brighter moment is also wider and closer to colorB.
        float t = Mathf.PerlinNoise(Time.time * flickerSpeed + randomOffset, 0f);

        fireLight.intensity = Mathf.Lerp(minIntensity, maxIntensity, t);
        fireLight.range = Mathf.Lerp(minRange, maxRange, t);
        fireLight.color = Color.Lerp(colorA, colorB, t);
    }
}
