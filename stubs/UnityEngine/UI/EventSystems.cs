// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    /// <summary>A component that wants to know when the pointer enters its object (Engine.Hover).</summary>
    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    /// <summary>The data passed with a UI event.</summary>
    public class BaseEventData
    {
    }

    /// <summary>The data passed with a pointer event; the host makes one with new PointerEventData().</summary>
    public class PointerEventData : BaseEventData
    {
    }

    /// <summary>The kinds of event an EventTrigger entry can answer.</summary>
    public enum EventTriggerType
    {
        PointerEnter
    }

    /// <summary>Calls the callbacks of its entries whose eventID matches the event received.</summary>
    public class EventTrigger : Behaviour, IPointerEnterHandler
    {
        /// <summary>One event kind and the callback it runs.</summary>
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerEnter;
            public UnityEvent<BaseEventData> callback = new UnityEvent<BaseEventData>();
        }

        public List<Entry> triggers = new List<Entry>();

        public void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            for (int i = 0; i < triggers.Count; i++)
            {
                if (triggers[i].eventID == id) triggers[i].callback?.Invoke(eventData);
            }
        }
    }
}
