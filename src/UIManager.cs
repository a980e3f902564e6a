using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Single HUD instance; every read goes through Player_Manager.instance, which must exist before
/// Start.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager Instance;

    [Header("HUD Components")]
    public Slider healthSlider;
    public Slider furySlider;

    [Header("XP Components")]
    public TMP_Text xpText;
    public CanvasGroup xpGroup;
    public TMP_Text xpEffectText;
    public Slider xpSlider;

    [Header("Materials UI")]
    public CanvasGroup recyclingPanel; // Painel que aparece ao reciclar

    public TMP_Text paperText, metalText, plasticText, circuitsText, glassText;

    private Coroutine xpFade, materialFade;

    private void Awake()
    {
        // A second UIManager destroys its whole GameObject, not only this component.
        if (Instance == null)
            Instance = this;
        else
            Destroy(gameObject);
    }
    void Start()
    {
        UpdateAll(); // Atualiza todas as barras de vida e fúria
        recyclingPanel.alpha = 0; // Garante que o painel de materiais começa invisível
    }

    void Update()
    {
        UpdateHealthBar();
        UpdateFuryBar();
        UpdateXPText();
    }

    public void UpdateAll()
    {
        UpdateXPUI();
        UpdateHealthBar();
        UpdateFuryBar();
        UpdateXPText();
        UpdateMaterialTexts(); // Atualiza as contagens de materiais ao iniciar
    }

    public void UpdateHealthBar()
    {
        if (healthSlider)
        {
            healthSlider.maxValue = Player_Manager.instance.MaxHealth;
            healthSlider.value = Player_Manager.instance.Health;
        }
    }

    public void UpdateFuryBar()
    {
        if (furySlider)
        {
            // Fury is shown on a fixed 0 to 100 scale.
            furySlider.maxValue = 100;
            furySlider.value = Player_Manager.instance.Fury;
        }
    }

    public void UpdateXPText()
    {
        xpText.text = Player_Manager.instance.Conscience.ToString("0");
    }

    public void UpdateXPUI()
    {
        if (xpSlider != null)
        {
            xpSlider.maxValue = Player_Manager.instance.maxXP; // Define o XP máximo na barra
            xpSlider.value = Player_Manager.instance.currentXP; // Atualiza a barra de XP
        }
        UpdateXPText(); // Atualiza o texto de XP
    }

    public void ShowXPGain(int amount)
    {
        // Assumes Conscience already includes the gain, so subtracting shows the value before it,
        // e.g. 15 and 5 gives "10 + 5".
        int currentXP = Player_Manager.instance.Conscience - amount; // XP antes do ganho
        xpEffectText.text = $"{currentXP} + {amount}"; // Mostra o aumento no estilo "Vida: 85 + 10"

        // Inicia a animação de fade-in e depois fade-out
        // A fade still running is stopped first, so that it does not hide the group under this
        // gain.
        if (xpFade != null) StopCoroutine(xpFade);
        xpFade = StartCoroutine(FadeXP());
    }

    private IEnumerator FadeXP()
    {
        xpGroup.alpha = 0; // Começa invisível
        xpGroup.gameObject.SetActive(true);

        // Fade-in
        float timer = 0;
        // The loop runs one second but the lerp reaches 1 at 0.5 s; Mathf.Lerp clamps, so alpha
        // holds at 1 for the rest.
        while (timer < 1)
        {
            xpGroup.alpha = Mathf.Lerp(0, 1, timer / 0.5f);
            timer += Time.deltaTime;
            yield return null;
        }

        // Atualiza o XP total na UI
        UpdateXPText();

        // Espera um pouco antes do fade-out
        yield return new WaitForSeconds(1);

        // Fade-out
        timer = 0;
        // Same timing as the fade-in: fully transparent after half a second, then waits until the
        // timer reaches 1.
        while (timer < 1)
        {
            xpGroup.alpha = Mathf.Lerp(1, 0, timer / 0.5f);
            timer += Time.deltaTime;
            yield return null;
        }

        xpGroup.gameObject.SetActive(false);
    }


    public void ShowMaterialGain(string materialType, int amount)
    {
        // Each gain restarts the fade on the shared panel, stopping the one still running so that
        // it does not hide the panel under the newer gain.
        if (materialFade != null) StopCoroutine(materialFade);
        materialFade = StartCoroutine(FadeMaterial(materialType, amount));
    }

    private IEnumerator FadeMaterial(string type, int amount)
    {
        TMP_Text materialText = GetMaterialText(type);
        // Unknown material names end the coroutine before the panel is touched.
        if (materialText == null) yield break;

        int currentAmount = GetMaterialValue(type) - amount;
        materialText.text = $"{currentAmount} + {amount}";

        // Ativa o painel ao ganhar material
        recyclingPanel.alpha = 0;
        recyclingPanel.gameObject.SetActive(true);

        // Fade in
        float timer = 0;
        while (timer < 1)
        {
            recyclingPanel.alpha = Mathf.Lerp(0, 1, timer / 0.5f);
            timer += Time.deltaTime;
            yield return null;
        }

        // Atualiza os textos na UI
        UpdateMaterialTexts();

        yield return new WaitForSeconds(1); // Espera antes de desaparecer

        // Fade out
        timer = 0;
        while (timer < 1)
        {
            recyclingPanel.alpha = Mathf.Lerp(1, 0, timer / 0.5f);
            timer += Time.deltaTime;
            yield return null;
        }

        recyclingPanel.gameObject.SetActive(false);
    }

    private TMP_Text GetMaterialText(string type)
    {
        // Keys must match the exact casing used by callers; any other string returns null.
        switch (type)
        {
            case "Paper": return paperText;
            case "Metal": return metalText;
            case "Plastic": return plasticText;
            case "Circuits": return circuitsText;
            case "Glass": return glassText;
            default: return null;
        }
    }

    private int GetMaterialValue(string type)
    {
        switch (type)
        {
            case "Paper": return Player_Manager.instance.Paper;
            case "Metal": return Player_Manager.instance.Metal;
            case "Plastic": return Player_Manager.instance.Plastic;
            case "Circuits": return Player_Manager.instance.Circuits;
            case "Glass": return Player_Manager.instance.Glass;
            default: return 0;
        }
    }

    public void UpdateMaterialTexts()
    {
        paperText.text = Player_Manager.instance.Paper.ToString("0");
        metalText.text = Player_Manager.instance.Metal.ToString("0");
        plasticText.text = Player_Manager.instance.Plastic.ToString("0");
        circuitsText.text = Player_Manager.instance.Circuits.ToString("0");
        glassText.text = Player_Manager.instance.Glass.ToString("0");
    }
}
