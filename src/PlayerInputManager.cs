/*
 * Keeps one shared inputsEnabled flag that other player scripts read, turning it off each frame
 * while a dialogue is active; with no DialogueManager present the flag keeps its last value.
 */
using UnityEngine;

public class PlayerInputManager : MonoBehaviour
{
    public static PlayerInputManager Instance;
    public bool inputsEnabled = true;

    void Awake()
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

    void Update()
    {
        if (DialogueManager.Instance != null)
        {
            inputsEnabled = !DialogueManager.Instance.IsDialogueActive;
        }
    }
}
