// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Copies a whole hierarchy; references inside it point into the copy.</summary>
        internal static T Instantiate<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return (T)CopyObject(original, new Dictionary<Object, Object>());
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            if (placed)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            else if (parent == null)
            {
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
            }
            if (!loading && copy.activeInHierarchy) AwakeAll(copy);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            Transform transform = (Transform)Activator.CreateInstance(source.transform.GetType(), true);
            transform.localPos = source.transform.localPos;
            transform.localRot = source.transform.localRot;
            transform.scale = source.transform.scale;
            GameObject copy = new GameObject(source.name, transform);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeFlag = source.activeFlag;
            objects.Add(copy);
            map[source] = copy;
            map[source.transform] = transform;
            foreach (Component component in source.components)
            {
                if (component is Transform || component.destroyed) continue;
                Component made = (Component)Activator.CreateInstance(component.GetType(), true);
                made.gameObject = copy;
                copy.components.Add(made);
                map[component] = made;
            }
            foreach (Transform child in source.transform)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(transform, false);
            }
            return copy;
        }

        private static Object CopyObject(Object original, Dictionary<Object, Object> map)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            map[original] = copy;
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        /// <summary>
        /// Copies what the engine keeps of an object: every field of the engine's own types, and the
        /// public or [SerializeField] fields of the game's scripts.
        /// </summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            Assembly engine = typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == engine;
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute)) || field.IsInitOnly) continue;
                    if (!engineType && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                    field.SetValue(to, Remap(field.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(Remap(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) listCopy.Add(Remap(item, map));
                    return listCopy;
                // Dictionary fields are copied here entry by entry, with keys kept and values
                // remapped. Unity does not serialize dictionaries, so its clones do not get the
                // original's entries.
                case IDictionary dictionary:
                    IDictionary dictionaryCopy = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry entry in dictionary) dictionaryCopy[entry.Key] = Remap(entry.Value, map);
                    return dictionaryCopy;
            }
            Type type = value.GetType();
            if (value is Delegate) return null;
            // Collection classes such as HashSet or Queue are copied here through their copy
            // constructor. Unity serializes only array and List<T> fields, so it copies none of
            // these into a clone.
            if (type.IsClass && type.Namespace != null && type.Namespace.StartsWith("System.Collections"))
            {
                return Activator.CreateInstance(type, value);
            }
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute)))
            {
                object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(copy, Remap(field.GetValue(value), map));
                    }
                }
                return copy;
            }
            return value;
        }
    }
}
