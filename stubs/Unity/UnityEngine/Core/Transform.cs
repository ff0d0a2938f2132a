// Stand-in for the Unity engine's Transform: the hierarchy and local position and scale (plain replacement; see README).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal Transform()
        {
        }

        // Setting the parent keeps the local position and scale. Moving an object under an inactive
        // parent deactivates it, under an active one activates it; under a prefab asset it becomes part of the asset.
        public Transform parent
        {
            get { return _parent; }
            set
            {
                if (value == _parent)
                    return;
                for (Transform t = value; t != null; t = t._parent)
                {
                    if (t == this)
                    {
                        Debug.LogError("Cannot make " + name + " a child of itself or of its own child.");
                        return;
                    }
                }

                GameObject self = gameObject;
                bool wasLive = self.IsLive;

                if (_parent != null)
                    _parent.children.Remove(this);
                else
                    Engine.roots.Remove(self);

                _parent = value;
                if (value != null)
                {
                    value.children.Add(this);
                    if (value.gameObject.isAsset)
                        Engine.MarkAsset(self);
                }
                else if (!self.isAsset)
                {
                    Engine.roots.Add(self);
                }

                bool isLive = self.IsLive;
                if (!wasLive && isLive)
                    Engine.Activate(self);
                else if (wasLive && !isLive)
                    Engine.Deactivate(self);
            }
        }

        // Used by the cloner and by destruction: links without messages.
        internal void SetParentQuietly(Transform value)
        {
            if (_parent != null)
                _parent.children.Remove(this);
            _parent = value;
            if (value != null)
                value.children.Add(this);
        }

        // A direct child with this name, inactive ones included, or null.
        public Transform Find(string name)
        {
            foreach (Transform child in children)
            {
                if (child.name == name)
                    return child;
            }
            return null;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }
    }
}
