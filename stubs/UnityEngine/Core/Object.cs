// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FindObjectsSortMode { None }

    /// <summary>Base of every engine object; a destroyed object compares equal to null.</summary>
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public override string ToString() => name;
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && IsNull(this));
        public override int GetHashCode() => base.GetHashCode();

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // For a child object, this marks its root as kept. Unity only logs a warning for an
            // object that is not a root and keeps nothing.
            if (go != null) go.Root.dontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Instantiate(original, null, true, position, rotation);

        public static T FindFirstObjectByType<T>() where T : Object
        {
            foreach (T found in Engine.FindAll<T>()) return found;
            return null;
        }

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => new List<T>(Engine.FindAll<T>()).ToArray();
    }

    /// <summary>A data object; CreateInstance makes one outside every scene.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            // The stub names the instance after its type. In Unity, an instance made by
            // CreateInstance has an empty name.
            instance.name = typeof(T).Name;
            Engine.SendMessage(instance, "Awake");
            return instance;
        }
    }
}
