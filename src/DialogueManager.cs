/*
 * Shows a conversation one sentence at a time through one shared instance. StartDialogue queues
 * the asset's sentences, turns player input off and shows the first line. Each later
 * DisplayNextSentence call shows the next line, and once the queue is empty the box closes and
 * input returns. The speaker prefix on each line decides which portrait is enlarged and opaque.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

public class DialogueManager : MonoBehaviour
{
    /// <summary>
    /// The first instance to wake claims this; any later one destroys its own GameObject.
    /// </summary>
    public static DialogueManager Instance;
    
    public GameObject dialogueBox;
    public TextMeshProUGUI dialogueText;
    public string NPC_name;

    public GameObject npcPortrait;
    public GameObject playerPortrait;

    public bool IsDialogueActive { get; private set; }

    private Queue<string> sentences;
    public PlayerAnimatorController animatorController;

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

        sentences = new Queue<string>();
    }

    public void StartDialogue(DialogueData data)
    {
        dialogueBox.SetActive(true);
        IsDialogueActive = true;
        PlayerInputManager.Instance.inputsEnabled = false;
        animatorController.SetTalking();
        // Clearing drops any lines left over from an interrupted conversation before the new ones
        // are queued.
        sentences.Clear();

        foreach (string sentence in data.sentences)
        {
            sentences.Enqueue(sentence);
        }

        DisplayNextSentence();
    }

    private void EndDialogue()
    {
        dialogueBox.SetActive(false);
        IsDialogueActive = false;
        PlayerInputManager.Instance.inputsEnabled = true;
    }

   public void DisplayNextSentence()
    {
        if (sentences.Count == 0)
        {
            EndDialogue();
            return;
        }

        string sentence = sentences.Dequeue();
        dialogueText.text = sentence;

        // A line with neither prefix leaves both portraits as the previous line set them.
        if (sentence.StartsWith("Kanani:"))
            HighlightPortrait(playerPortrait, npcPortrait);
        else if (sentence.StartsWith(NPC_name + ":"))
            HighlightPortrait(npcPortrait, playerPortrait);
    }

    void HighlightPortrait(GameObject active, GameObject inactive)
    {
        // The speaker is scaled to 1.2 and fully opaque, and the listener is scaled to 0.8 at half
        // alpha.
        active.transform.localScale = Vector3.one * 1.2f;
        inactive.transform.localScale = Vector3.one * 0.8f;

        active.GetComponent<CanvasGroup>().alpha = 1f;
        inactive.GetComponent<CanvasGroup>().alpha = 0.5f;
    }
}
