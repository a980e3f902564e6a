// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>A UI control the player can use while it is interactable.</summary>
    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>Whether a pointer can use it now: alive, active in hierarchy, enabled and interactable.</summary>
        internal bool Usable => this != null && isActiveAndEnabled && interactable;
    }

    /// <summary>A clickable button; Engine.Click presses it.</summary>
    public class Button : Selectable
    {
        private UnityEvent clicked = new UnityEvent();

        public UnityEvent onClick => clicked;
    }

    /// <summary>
    /// A value between 0 and maxValue (1 by default); onValueChanged fires each time
    /// the value actually changes. Engine.Slide drags it.
    /// </summary>
    public class Slider : Selectable
    {
        private float current;
        private const float min = 0f;
        private float max = 1f;
        private UnityEvent<float> changed = new UnityEvent<float>();

        public UnityEvent<float> onValueChanged => changed;

        public float value { get { return current; } set { Set(value); } }

        public float maxValue
        {
            get { return max; }
            set
            {
                if (max == value) return;
                max = value;
                Set(current);
            }
        }

        private void Set(float input)
        {
            float clamped = Mathf.Clamp(input, min, max);
            if (clamped == current) return;
            current = clamped;
            changed.Invoke(current);
        }
    }
}
