// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using System;

namespace UnityEngine.Events
{
    /// <summary>A listener of a UnityEvent.</summary>
    public delegate void UnityAction();

    /// <summary>A listener of a UnityEvent with one argument.</summary>
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// A list of listeners called in the order they were added. The listeners are runtime
    /// delegates: Instantiate copies the event with none of them (the copy starts empty).
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;

        /// <summary>Removes every registration of the same method on the same target.</summary>
        public void RemoveListener(UnityAction call) => calls = (UnityAction)Delegate.RemoveAll(calls, call);

        public void RemoveAllListeners() => calls = null;

        /// <summary>Calls the listeners registered when the call starts, even if one of them removes another.</summary>
        public void Invoke() => calls?.Invoke();
    }

    /// <summary>A UnityEvent whose listeners take one argument.</summary>
    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] private UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) => calls += call;

        /// <summary>Calls the listeners registered when the call starts, even if one of them removes another.</summary>
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}
