/*
 * Lets the player talk to an NPC. A trigger volume tracks whether the player is near, and pressing
 * F there starts the dialogue or advances it through DialogueManager. The talking animation flag
 * is set on each press and cleared on any frame the dialogue is not active.
 */
using UnityEngine;

public class NPCTrigger : MonoBehaviour
{
    public DialogueData dialogueData;
    public Animator npcAnimator;

    private bool isPlayerNear = false;

    // Update is called once per frame
    void Update()
    {
        if (isPlayerNear && Input.GetKeyDown(KeyCode.F))
        {
            npcAnimator.SetBool("isTalking", true);

            // The same key both opens the conversation and steps through it, depending on whether
            // a dialogue is already running.
            if (DialogueManager.Instance.IsDialogueActive)
            {
                DialogueManager.Instance.DisplayNextSentence();
            }
            else
            {
                DialogueManager.Instance.StartDialogue(dialogueData);
            }
        }

        if (!DialogueManager.Instance.IsDialogueActive)
        {
            npcAnimator.SetBool("isTalking", false);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            isPlayerNear = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            isPlayerNear = false;
        }
    }
}
