/*
 * Shows the boss health bar. The UI starts invisible through a CanvasGroup alpha of 0 and fades in
 * on request. Each frame the fill eases toward current over max health of the ChaosPrinterBoss on
 * the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BossHealthManager : MonoBehaviour
{
    [Header("Health Bar Settings")]
    [SerializeField] private Image healthFillImage;
    [SerializeField] private GameObject healthUI;

    private CanvasGroup canvasGroup;

    private ChaosPrinterBoss chaosPrinterBoss;


    private void Awake()
    {
        //Conferir e criar Can Group 

        canvasGroup = healthUI.GetComponent<CanvasGroup>();
        // Added if missing so the fade always has a CanvasGroup to drive.
        if (canvasGroup == null)
        {
            canvasGroup = healthUI.AddComponent<CanvasGroup>();
        }

        //Começar topbar em 0

        canvasGroup.alpha = 0f;
        healthUI.SetActive(true);

        chaosPrinterBoss = GetComponent<ChaosPrinterBoss>();
    }

    private void Update()
    {
        //Definir barra de vida do boss com base na vida current

        float health = chaosPrinterBoss.CurrentHealth / chaosPrinterBoss.maxHealth;

        // At 60 fps the step is 10/60 ≈ 0.17 of the gap, so a drop from 1 to 0.83 (300 to 250
        // health) is mostly shown within 0.3 seconds.
        healthFillImage.fillAmount = Mathf.Lerp(healthFillImage.fillAmount, health, Time.deltaTime * 10f);

        if (healthFillImage != null && ChaosPrinterBoss.Instance != null)
        {
            print("oi");
        }
    }


    public void FadeIn(float duration = 1f)
    {
        StartCoroutine(FadeInRoutine(duration));
    }

    private IEnumerator FadeInRoutine(float duration)
    {
        float elapsed = 0f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            canvasGroup.alpha = Mathf.Clamp01(elapsed / duration);
            yield return null;
        }

        // Garante que o valor final está 1 no fim da corrotina
        canvasGroup.alpha = 1f;
    }




}
