// Stand-in for the Unity engine's Component (plain replacement; see README).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        // Awake has run (it runs once, the first time the object is active in a scene).
        internal bool awoken;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return go.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return go.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }

        // This object first, then its parents; only active objects are searched.
        public T GetComponentInParent<T>()
        {
            Transform t = go.transform;
            while (t != null)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                        return found;
                }
                t = t.parent;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null)
        {
            go.SendMessage(methodName, value);
        }
    }
}
