using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Escape toggles the pause by stopping time; Paused is static so other scripts can read it.
/// </summary>
public class PauseMenu : MonoBehaviour
{
    public static bool Paused;
    public GameObject PauseMenuCanvas;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        // Resets timeScale in case a scene was loaded while paused, which would otherwise leave
        // time frozen.
        Time.timeScale = 1f;
        PauseMenuCanvas.SetActive(false);
        Paused = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Paused)
            {
                Play();
            }
            else
            {
                Stop();
            }
        }
    }

    void Stop()
    {
        PauseMenuCanvas.SetActive(true);
        Time.timeScale = 0f;
        Paused = true;
    }

    public void Play()
    {
        PauseMenuCanvas.SetActive(false);
        Time.timeScale = 1f;
        Paused = false;
    }

    /// <summary>
    /// Unpauses before loading, since the menu and the cutscene have no PauseMenu to restore
    /// timeScale, and drops the kept player so that the new game starts with the scene's own.
    /// </summary>
    public void MainMenuButton()
    {
        Play();
        Destroy(Player_Manager.instance.gameObject);
        SceneManager.LoadScene("Main Menu");
    }
}
