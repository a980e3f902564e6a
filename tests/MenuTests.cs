/*
 * Drives the main menu through Host: slider values must take effect at once and be reapplied from
 * PlayerPrefs when the scene starts again, Play must load build index 1, and Quit must set
 * Engine.QuitRequested. Each test points PlayerPrefs at its own temp file and deletes it at the
 * end.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    static MainMenu Menu() => Host.Find("Canvas").GetComponent<MainMenu>();

    [Fact]
    public void SlidersApplyAndComeBackOnTheNextStart()
    {
        PlayerPrefs.FilePath = Path.GetTempFileName();
        Host.Start("Main Menu");
        Host.Wait(1);
        Host.Slide("Volume", 0.4f);
        Host.Slide("Brightness", 0.7f);
        Assert.Equal(0.4f, AudioListener.volume, 3);
        // The overlay's alpha is one minus the brightness, so 0.7 gives 0.3.
        Assert.Equal(0.3f, Menu().brightnessOverlay.color.a, 3);

        // Volume is reset here so that the restart has to reapply the saved 0.4 itself.
        AudioListener.volume = 1f;
        Host.Start("Main Menu");
        Host.Wait(1);
        Assert.Equal(0.4f, Menu().volumeSlider.value, 3);
        Assert.Equal(0.7f, Menu().brightnessSlider.value, 3);
        Assert.Equal(0.4f, AudioListener.volume, 3);
        Assert.Equal(0.3f, Menu().brightnessOverlay.color.a, 3);
        File.Delete(PlayerPrefs.FilePath);
    }

    [Fact]
    public void PlayLoadsTheCutsceneAndQuitEndsTheRun()
    {
        PlayerPrefs.FilePath = Path.GetTempFileName();
        Host.Start("Main Menu");
        Host.Wait(1);
        Assert.True(Host.Click("Play"));
        Host.Wait(1);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        Host.Start("Main Menu");
        Host.Wait(1);
        Assert.False(Engine.QuitRequested);
        Host.Click("Quit");
        Assert.True(Engine.QuitRequested);
        File.Delete(PlayerPrefs.FilePath);
    }
}
