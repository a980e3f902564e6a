/*
 * Pulses a renderer's emission by scaling the material's starting emission color with a sine wave
 * between minIntensity and maxIntensity.
 */
using UnityEngine;

public class ShieldEmissionPulse : MonoBehaviour
{
    [Header("Configuração")]
    public Renderer targetRenderer;
    public float pulseSpeed = 2f;
    public float minIntensity = 0.5f;
    public float maxIntensity = 3f;

    private Material mat;
    private float pulseTime;
    private Color baseEmissionColor;

    void Start()
    {
        if (targetRenderer == null)
        {
            Debug.LogError("❌ ShieldEmissionPulse: Renderer não atribuído!");
            return;
        }

        mat = targetRenderer.material;
        mat.EnableKeyword("_EMISSION");

        baseEmissionColor = mat.GetColor("_EmissionColor");
    }

    void Update()
    {
        if (mat == null) return;

        // Matemática do pulso (-1 a 1)
        pulseTime += Time.deltaTime * pulseSpeed;
        // The sine is mapped to 0..1, so with the defaults the intensity swings from 0.5 to 3,
        // starts at 1.75 and repeats every 2π/2 ≈ 3.14 seconds.
        float pulse = Mathf.Lerp(minIntensity, maxIntensity, (Mathf.Sin(pulseTime) + 1f) / 2f);

        mat.SetColor("_EmissionColor", baseEmissionColor * pulse);
    }
}
