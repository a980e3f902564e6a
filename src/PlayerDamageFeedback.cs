/*
 * Plays the player's hit reactions: a red screen flash that fades out, a particle prefab spawned
 * at the contact point, and a timed pulse that blends body materials toward a pulse material. The
 * static Instance holds one copy. TriggerAllFeedbacks starts the FlashScreen coroutine, and
 * TriggerInvulnerabilityFeedback starts the PulseEffect coroutine. The isPulsing flag is shared
 * between those two, so only one pulse runs at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PlayerDamageFeedback : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; a later one destroys its whole GameObject, not just this
    /// component.
    /// </summary>
    public static PlayerDamageFeedback Instance;

    [Header("🔴 Flash Vermelho na Tela")]
    [SerializeField] private Image screenFlash; // UI Image com alpha 0 no início
    [SerializeField] private float flashDuration = 0.4f;

    [Header("🩸 Partícula no Contato")]
    [SerializeField] private GameObject hitParticles; // Prefab da explosão
    [SerializeField] private Transform particleParent; // Objeto onde as partículas serão instanciadas

    [Header("🛡️ Brilho Pulsante Invulnerabilidade")]
    [SerializeField] private SkinnedMeshRenderer[] bodyRenderers; // Renderers do corpo
    [SerializeField] private Material pulseMaterial; // Material opcional de pulso
    [SerializeField] private float pulseSpeed = 5f;
    private bool isPulsing;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void TriggerAllFeedbacks(Vector3 hitPoint)
    {
        if (screenFlash != null)
        {
            StartCoroutine(FlashScreen());
        }

        if (hitParticles != null)
        {
            // Spawned with no rotation at the given point and not destroyed here, so the prefab
            // has to clean itself up.
            GameObject particleInstance = Instantiate(hitParticles, hitPoint, Quaternion.identity);
            if (particleParent != null)
                particleInstance.transform.parent = particleParent;

            Debug.Log("🩸 Partícula de dano instanciada!");
        }
        else
        {
            Debug.LogWarning("⚠️ hitParticles não está atribuído no Inspector!");
        }
    }

    public void TriggerInvulnerabilityFeedback(float duration)
    {
        // A request made while a pulse runs is dropped rather than extending it, so the earlier
        // duration wins.
        if (!isPulsing)
        {
            StartCoroutine(PulseEffect(duration));
        }
    }

    public IEnumerator FlashScreen()
    {
        // Only the alpha is driven; the image keeps its own RGB throughout.
        Color originalColor = screenFlash.color;
        screenFlash.color = new Color(originalColor.r, originalColor.g, originalColor.b, 1f);

        float elapsed = 0f;
        while (elapsed < flashDuration)
        {
            // Linear fade from opaque to clear: with flashDuration 0.4, alpha is 0.75 at 0.1 s
            // elapsed and 0.25 at 0.3 s.
            float alpha = Mathf.Lerp(1f, 0f, elapsed / flashDuration);
            screenFlash.color = new Color(originalColor.r, originalColor.g, originalColor.b, alpha);
            elapsed += Time.deltaTime;
            yield return null;
        }

        // The last loop step can stop just short of zero, so the alpha is forced to 0 at the end.
        screenFlash.color = new Color(originalColor.r, originalColor.g, originalColor.b, 0f);
    }

    private IEnumerator PulseEffect(float duration)
    {
        isPulsing = true;
        float timer = 0f;

        // Copies, because the renderer's own material is the one the pulse blends. Empty slots are
        // skipped here as in the loops below.
        Material[] originalMaterials = new Material[bodyRenderers.Length];
        for (int i = 0; i < bodyRenderers.Length; i++)
        {
            if (bodyRenderers[i] != null)
                originalMaterials[i] = new Material(bodyRenderers[i].material);
        }

        while (timer < duration)
        {
            // PingPong climbs from 0 to 1 and back. With pulseSpeed 5 a full cycle takes 0.4 s,
            // and every renderer shares the same phase because it comes from Time.time.
            float lerp = Mathf.PingPong(Time.time * pulseSpeed, 1f);
            for (int i = 0; i < bodyRenderers.Length; i++)
            {
                if (bodyRenderers[i] != null && pulseMaterial != null)
                {
                    // Each frame blends from the saved copy rather than from the current material,
                    // so the blend never compounds on its own result.
                    bodyRenderers[i].material.Lerp(originalMaterials[i], pulseMaterial, lerp);
                }
            }
            timer += Time.deltaTime;
            yield return null;
        }

        // The saved copies are put back once the duration ends. Null renderers are skipped.
        for (int i = 0; i < bodyRenderers.Length; i++)
        {
            if (bodyRenderers[i] != null)
            {
                bodyRenderers[i].material = originalMaterials[i];
            }
        }

        // Cleared only after the materials are restored, so a new pulse can start from then on.
        isPulsing = false;
    }
}
