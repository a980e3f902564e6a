// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
namespace UnityEngine.UI
{
    /// <summary>A UI picture: a tint color (white by default) and a fill amount kept within 0..1 (1 by default).</summary>
    public class Image : Behaviour
    {
        private float fill = 1f;

        public Color color { get; set; } = Color.white;

        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine
{
    /// <summary>The root of a UI; the game only uses it as a parent transform.</summary>
    public class Canvas : Behaviour
    {
    }

    /// <summary>Fades a UI element and its children together through alpha (1 by default).</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
