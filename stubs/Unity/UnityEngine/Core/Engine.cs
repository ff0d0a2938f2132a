// Stand-in for the Unity engine's scene bookkeeping: activation, lifecycle messages and destruction (plain replacement; see README).
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Engine
    {
        // The scene's root objects, in creation order. Prefab assets are not here.
        internal static readonly List<GameObject> roots = new List<GameObject>();

        // While a scene builder runs, Awake and OnEnable wait until it returns.
        internal static bool building;

        private struct PendingDestroy
        {
            public Object target;
            public double time;
        }

        private static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();

        // Every scene object active in hierarchy, depth first in hierarchy order.
        internal static List<GameObject> ActiveSceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
                CollectActive(root, list);
            return list;
        }

        private static void CollectActive(GameObject go, List<GameObject> list)
        {
            if (!go.activeSelf || go.destroyed)
                return;
            list.Add(go);
            foreach (Transform child in go.transform.children)
                CollectActive(child.gameObject, list);
        }

        // The components of active scene objects, for the frame loop.
        internal static List<Component> ActiveComponents()
        {
            List<Component> list = new List<Component>();
            foreach (GameObject go in ActiveSceneObjects())
                list.AddRange(go.components);
            return list;
        }

        // The object has just become active in a scene: Awake (once) and OnEnable for each component,
        // then the same for its active children.
        internal static void Activate(GameObject go)
        {
            if (building || go.isAsset)
                return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.IsLive)
                    return;
                if (!c.destroyed)
                    AwakeAndEnable(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf && go.IsLive)
                    Activate(child.gameObject);
            }
        }

        internal static void AwakeAndEnable(Component c)
        {
            if (building)
                return;
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Call(c, "Awake");
            }
            Behaviour b = c as Behaviour;
            if (b != null && b.enabled && !b.enableSent && c.go.IsLive)
            {
                b.enableSent = true;
                Messages.Call(b, "OnEnable");
            }
        }

        // The object has just stopped being active: OnDisable for each enabled component, its coroutines stop;
        // then the same for its children.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                Disable(c);
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                    Deactivate(child.gameObject);
            }
        }

        private static void Disable(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
                Coroutine.Stop(mb, null, null);
            Behaviour b = c as Behaviour;
            if (b != null && b.enableSent)
            {
                b.enableSent = false;
                Messages.Call(b, "OnDisable");
            }
        }

        // The object and everything under it become part of a prefab asset.
        internal static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            roots.Remove(go);
            foreach (Transform child in go.transform.children)
                MarkAsset(child.gameObject);
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            PendingDestroy p;
            p.target = target;
            p.time = Time.timeAsDouble + delay;
            pendingDestroys.Add(p);
        }

        // End of frame: destroys what is due.
        internal static void DestroyPending()
        {
            List<Object> due = new List<Object>();
            for (int i = pendingDestroys.Count - 1; i >= 0; i--)
            {
                if (pendingDestroys[i].time <= Time.timeAsDouble + 1e-6)
                {
                    due.Insert(0, pendingDestroys[i].target);
                    pendingDestroys.RemoveAt(i);
                }
            }
            foreach (Object target in due)
            {
                if (!target.destroyed)
                    DestroyNow(target);
            }
        }

        // Destroys at once: OnDisable and OnDestroy for the messages that ran, coroutines stop, the object
        // leaves the scene and compares equal to null from now on.
        internal static void DestroyNow(Object target)
        {
            GameObject go = target as GameObject;
            if (go != null)
            {
                if (go.IsLive)
                    Deactivate(go);
                SendOnDestroy(go);
                Transform parent = go.transform.parent;
                if (parent != null)
                    go.transform.SetParentQuietly(null);
                else
                    roots.Remove(go);
                MarkDestroyed(go);
                return;
            }

            Component c = target as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
                    return;
                }
                Disable(c);
                if (c.awoken)
                    Messages.Call(c, "OnDestroy");
                c.go.components.Remove(c);
                c.destroyed = true;
                return;
            }

            target.destroyed = true;
        }

        private static void SendOnDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken)
                    Messages.Call(c, "OnDestroy");
            }
            foreach (Transform child in go.transform.children.ToArray())
                SendOnDestroy(child.gameObject);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                    Coroutine.Stop(mb, null, null);
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children)
                MarkDestroyed(child.gameObject);
        }

        // Scene change: every scene object is destroyed.
        internal static void DestroyScene()
        {
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.destroyed)
                    DestroyNow(root);
            }
            roots.Clear();
        }

        // After a scene builder returns: Awake and OnEnable for everything it built that is active.
        internal static void ActivateScene()
        {
            foreach (GameObject root in roots.ToArray())
            {
                if (root.IsLive)
                    Activate(root);
            }
        }
    }
}
