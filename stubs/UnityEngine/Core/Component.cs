// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>A part of a GameObject.</summary>
    public class Component : Object
    {
        [NonSerialized] private GameObject owner;

        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform => owner.transform;
        public override string name { get { return owner.name; } set { owner.name = value; } }

        public bool CompareTag(string tag) => owner.CompareTag(tag);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();

        /// <summary>The engine's own work on this component, once a frame while its object is active.</summary>
        internal virtual void EngineUpdate() { }
    }

    /// <summary>A component that can be turned on and off.</summary>
    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    /// <summary>The base of the game's scripts: messages, coroutines and Invoke.</summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Stop();
        }

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);

        public static void print(object message) => Debug.Log(message);
    }
}
