// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>
        /// Clicks the Button on target as a pointer would: only while the object is active in the
        /// hierarchy and the button is enabled and interactable. Returns whether it clicked.
        /// </summary>
        public static bool Click(GameObject target)
        {
            if (target == null) return false;
            Button button = target.GetComponent<Button>();
            if (button == null || !button.Usable) return false;
            button.onClick.Invoke();
            return true;
        }

        /// <summary>
        /// Points at target: every enabled IPointerEnterHandler component on it (an EventTrigger
        /// too) gets OnPointerEnter, only while the object is active in the hierarchy. Returns
        /// whether any handler received it.
        /// </summary>
        public static bool Hover(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return false;
            List<IPointerEnterHandler> handlers = new List<IPointerEnterHandler>();
            foreach (Component component in target.components)
            {
                if (component is IPointerEnterHandler handler && !component.destroyed) handlers.Add(handler);
            }
            bool sent = false;
            foreach (IPointerEnterHandler handler in handlers)
            {
                Component component = (Component)handler;
                if (component == null || (component is Behaviour behaviour && !behaviour.isActiveAndEnabled)) continue;
                handler.OnPointerEnter(new PointerEventData());
                sent = true;
            }
            return sent;
        }

        /// <summary>
        /// Drags slider to value (the slider clamps it and fires onValueChanged if it changed):
        /// only while it is active in the hierarchy, enabled and interactable. Returns whether the slider took the drag.
        /// </summary>
        public static bool Slide(Slider slider, float value)
        {
            if (slider == null || !slider.Usable) return false;
            slider.value = value;
            return true;
        }
    }
}
