// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An object of a scene: a transform, a list of components, a tag, a layer and an active flag.</summary>
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeFlag = true;
        [NonSerialized] internal bool prefab;
        [NonSerialized] internal bool dontDestroyOnLoad;
        private Transform ownTransform;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            ownTransform = rect ? new RectTransform() : new Transform();
            ownTransform.gameObject = this;
            this.components.Add(ownTransform);
            Engine.Register(this);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform) && type != typeof(Transform)) AddComponent(type);
            }
        }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            ownTransform = transform;
            transform.gameObject = this;
            components.Add(transform);
        }

        public Transform transform => ownTransform;
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal GameObject Root => transform.root.gameObject;
        internal bool IsPrefab => Root.prefab;

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            bool wasActive = activeInHierarchy;
            activeFlag = value;
            if (activeInHierarchy != wasActive) Engine.ActiveChanged(this, activeInHierarchy);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            Engine.Added(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed) return found;
            }
            return default;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (T found in GetComponentsInChildren<T>(includeInactive)) return found;
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
            {
                if (c is T found && !c.destroyed) list.Add(found);
            }
            foreach (Transform child in go.transform) Collect(child.gameObject, list, includeInactive);
        }

        /// <summary>
        /// This walk also searches inactive parents and the components on inactive objects, unlike
        /// Unity's default GetComponentInParent, which returns only components found on active
        /// objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        /// <summary>
        /// A tag that matches no object gives null here, whether or not that tag exists, unlike
        /// Unity, which throws when the tag is not defined in its tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.tag == tag && go.activeInHierarchy) return go;
            }
            return null;
        }
    }
}
