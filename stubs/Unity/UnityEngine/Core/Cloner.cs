// Stand-in for the Unity engine's Instantiate: a deep copy of a GameObject hierarchy (plain replacement; see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags InstanceFields =
            BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly MethodInfo memberwiseClone =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original)
        {
            GameObject sourceObject = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceObject == null && sourceComponent == null)
            {
                // A plain asset (a sprite, a clip, a texture): a field-for-field copy.
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            if (sourceObject == null)
                sourceObject = sourceComponent.gameObject;

            // Every object of the source hierarchy (and every copied [Serializable] value) -> its copy.
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> copies = new List<Component>();
            GameObject clone = CopyTree(sourceObject, null, map, copies);
            clone.name = sourceObject.name + "(Clone)";

            foreach (Component c in copies)
                RemapFields(c, map);

            Engine.roots.Add(clone);
            if (clone.IsLive)
                Engine.Activate(clone);

            if (sourceComponent != null)
                return (Object)map[sourceComponent];
            return clone;
        }

        // Copies the object, its components (fields as they are, for now) and its children.
        private static GameObject CopyTree(GameObject source, GameObject parentCopy, Dictionary<object, object> map, List<Component> copies)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.SetActiveSelfQuietly(source.activeSelf);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;

            for (int i = 1; i < source.components.Count; i++)
            {
                Component c = source.components[i];
                // Every field is copied as it is, private and [NonSerialized] ones too. Unity's
                // Instantiate copies only serialized fields, so in its clones the other fields
                // start from their initial values.
                Component cc = (Component)c.ShallowCopy();
                cc.go = copy;
                cc.awoken = false;
                Behaviour b = cc as Behaviour;
                if (b != null)
                {
                    b.enableSent = false;
                    b.started = false;
                }
                copy.components.Add(cc);
                map[c] = cc;
                copies.Add(cc);
            }

            if (parentCopy != null)
                copy.transform.SetParentQuietly(parentCopy.transform);
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, copy, map, copies);
            return copy;
        }

        // The engine's own fields (Object, Component, Behaviour, MonoBehaviour) are set by CopyTree.
        private static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
        }

        private static void RemapFields(object obj, Dictionary<object, object> map)
        {
            for (Type t = obj.GetType(); t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    object value = f.GetValue(obj);
                    object copy = CopyValue(value, map);
                    if (!ReferenceEquals(value, copy))
                        f.SetValue(obj, copy);
                }
            }
        }

        // References into the source hierarchy point to the copies; lists and arrays are new containers;
        // [Serializable] class values are copied; delegates are not copied (Unity does not serialize them).
        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType)
                return value;
            if (value is Delegate)
                return null;

            object mapped;
            if (map.TryGetValue(value, out mapped))
                return mapped;
            if (value is Object)
                return value;

            Array array = value as Array;
            if (array != null)
            {
                // A multi-dimensional array stays shared with the original in this stub. Unity
                // does not serialize such arrays, so its clones do not share them.
                if (array.Rank != 1)
                    return value;
                Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                return newArray;
            }

            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList newList = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    newList.Add(CopyValue(item, map));
                return newList;
            }

            if (IsSerializableClass(type))
            {
                object copy = memberwiseClone.Invoke(value, null);
                map[value] = copy;
                RemapFields(copy, map);
                return copy;
            }
            // Other references, such as a Dictionary or an instance of a class without
            // [Serializable], stay shared with the original here. Unity does not serialize such
            // fields, so its clone gets its own value from the field's initializer.
            return value;
        }

        // A [Serializable] class of the game or of the stand-ins (such as NGUI's EventDelegate), not a .NET one.
        private static bool IsSerializableClass(Type type)
        {
            if (!type.IsDefined(typeof(SerializableAttribute), false))
                return false;
            string ns = type.Namespace ?? "";
            return !(ns == "System" || ns.StartsWith("System.") || ns.StartsWith("Microsoft."));
        }
    }
}
