/*
 * Menu buttons and settings. Start restores the saved volume and brightness from PlayerPrefs,
 * defaulting to 1, writes them into the sliders and applies them. The Set methods apply a new
 * value and save it at once, while the Apply methods only apply it, so Start does not rewrite the
 * values it just read. Play loads the scene that follows the active one in build order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    [Header("Audio Settings")]
    public Slider volumeSlider;

    [Header("Brightness Settings")]
    public Slider brightnessSlider;
    public Image brightnessOverlay;

    void Start()
    {
        if (volumeSlider != null)
        {
            float savedVolume = PlayerPrefs.GetFloat("Volume", 1f);
            volumeSlider.value = savedVolume;
            ApplyVolume(savedVolume);
        }
        else
        {
            Debug.LogWarning("Volume Slider não atribuído no Inspector.");
        }

        if (brightnessSlider != null)
        {
            float savedBrightness = PlayerPrefs.GetFloat("Brightness", 1f);
            brightnessSlider.value = savedBrightness;
            ApplyBrightness(savedBrightness);
        }
        else
        {
            Debug.LogWarning("Brightness Slider não atribuído no Inspector.");
        }

        if (brightnessOverlay == null)
        {
            Debug.LogWarning("Brightness Overlay (Imagem preta) não atribuído no Inspector.");
        }
    }

    public void Play()
    {
        // This depends on build order: from build index 0 it loads index 1.
        int scene = SceneManager.GetActiveScene().buildIndex + 1;
        SceneManager.LoadScene(scene);
        Debug.Log("Iniciando o jogo... Carregando cena: " + scene);
    }

    public void Quit()
    {
        Application.Quit();
        Debug.Log("O jogador saiu do jogo.");
    }

    public void SetVolume(float value)
    {
        ApplyVolume(value);
        PlayerPrefs.SetFloat("Volume", value);
        PlayerPrefs.Save();
    }

    private void ApplyVolume(float value)
    {
        // AudioListener.volume is global, so this scales all game audio.
        AudioListener.volume = value;
        Debug.Log("Volume ajustado para: " + value);
    }

    public void SetBrightness(float value)
    {
        ApplyBrightness(value);
        PlayerPrefs.SetFloat("Brightness", value);
        PlayerPrefs.Save();
    }

    private void ApplyBrightness(float value)
    {
        if (brightnessOverlay != null)
        {
            Color color = brightnessOverlay.color;
            // Brightness is done with a dark overlay: a value of 1 gives alpha 0 (fully clear),
            // and 0.25 gives alpha 0.75. Values outside 0..1 are clamped first.
            color.a = 1f - Mathf.Clamp01(value); // Alpha inverso: implementado brilho 1 para claro máximo, 0 para escuro máximo
            brightnessOverlay.color = color;

            Debug.Log("Brilho ajustado para: " + value);
        }
    }
}
