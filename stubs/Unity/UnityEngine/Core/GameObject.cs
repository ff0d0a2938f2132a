// Stand-in for the Unity engine's GameObject (plain replacement; see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // The Transform is always components[0].
        internal readonly List<Component> components = new List<Component>();
        private Transform _transform;
        private bool _activeSelf = true;

        // Prefab assets (Host.Prefab and everything under them) get no messages and are not in the scene.
        internal bool isAsset;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        // A scene object starts as a root; the cloner builds its objects unregistered.
        internal GameObject(string name, bool addToScene)
        {
            this.name = name;
            _transform = new Transform();
            _transform.go = this;
            components.Add(_transform);
            if (addToScene)
                Engine.roots.Add(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf)
                    return false;
                Transform parent = _transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        // True when the object takes part in the running scene: alive, not an asset, active in hierarchy.
        internal bool IsLive
        {
            get { return !destroyed && !isAsset && activeInHierarchy; }
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf)
                return;
            bool wasLive = IsLive;
            _activeSelf = value;
            bool isLive = IsLive;
            if (!wasLive && isLive)
                Engine.Activate(this);
            else if (wasLive && !isLive)
                Engine.Deactivate(this);
        }

        // Used by the cloner, before the object takes part in the scene.
        internal void SetActiveSelfQuietly(bool value)
        {
            _activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // [RequireComponent] types are added first; on an active scene object Awake and OnEnable run at once.
        public Component AddComponent(Type componentType)
        {
            object[] required = componentType.GetCustomAttributes(typeof(RequireComponent), true);
            foreach (RequireComponent r in required)
            {
                if (r.m_Type0 != null && GetComponent(r.m_Type0) == null)
                    AddComponent(r.m_Type0);
            }

            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            if (IsLive)
                Engine.AwakeAndEnable(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                    return (T)(object)c;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        // In the order the components were added.
        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T)
                    found.Add((T)(object)c);
            }
            return found.ToArray();
        }

        // This object first, then its children depth first, in hierarchy order. Inactive objects are skipped
        // unless includeInactive; disabled components are included.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (Component c in components)
            {
                if (c is T)
                    found.Add((T)(object)c);
            }
            foreach (Transform child in _transform.children)
                child.gameObject.CollectInChildren(found, includeInactive);
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        // Calls the named method on every component of this object that has it (not on an inactive object).
        public void SendMessage(string methodName, object value = null)
        {
            if (!IsLive)
                return;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (Messages.Send(c, methodName, value))
                    received = true;
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // The first active scene object with this name, or null.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.ActiveSceneObjects())
            {
                if (go.name == name)
                    return go;
            }
            return null;
        }
    }
}
