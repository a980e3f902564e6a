// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using UnityEngine;

namespace TMPro
{
    /// <summary>The base of TextMesh Pro texts: the string shown.</summary>
    public abstract class TMP_Text : Behaviour
    {
        public string text { get; set; } = "";
    }

    /// <summary>A TextMesh Pro text on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
