/*
 * Asset holding the ordered lines of one conversation, read by DialogueManager.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Dialogue", menuName = "Dialogue/Dialogue Data")]
public class DialogueData : ScriptableObject
{
    [TextArea(2, 5)]
    public string[] sentences;
}
