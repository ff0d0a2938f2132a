// Stand-in for what the Unity engine does by itself: the frame loop, scenes and assets supplied by the host (plain replacement; see README).
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        // Game time per frame, in seconds.
        public static float FrameTime = 0.02f;

        // One frame: time advances; pending Starts; Update; coroutines; OnGUI; then the end of the frame
        // (WaitForEndOfFrame, deferred destroys, a pending scene load).
        public static void RunFrame()
        {
            Time.Advance(FrameTime);

            foreach (Component c in Engine.ActiveComponents())
            {
                Behaviour b = c as Behaviour;
                if (b != null && !b.started && IsRunning(b))
                {
                    b.started = true;
                    Messages.Call(b, "Start");
                }
            }

            CallRunning("Update");
            Coroutine.ResumeAll(false);
            CallRunning("OnGUI");

            Coroutine.ResumeAll(true);
            Engine.DestroyPending();
            SceneManager.LoadPendingScene();
        }

        // Update and OnGUI go to enabled, started behaviours on active objects; one disabled or destroyed
        // earlier in the same pass is skipped.
        private static void CallRunning(string message)
        {
            foreach (Component c in Engine.ActiveComponents())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.started && IsRunning(b) && Messages.Has(b, message))
                    Messages.Call(b, message);
            }
        }

        private static bool IsRunning(Behaviour b)
        {
            return !b.destroyed && b.enabled && b.go.IsLive;
        }

        // build makes the scene's objects when SceneManager.LoadScene(name) takes effect; their Awake and
        // OnEnable run after it returns.
        public static void AddScene(string name, Action build)
        {
            SceneManager.builders[name] = build;
        }

        // A new prefab asset (named after the last path segment) that Resources.Load(path) returns.
        // It and the objects put under it get no messages and are not found by Find; parent a child under
        // the prefab before adding its components. Instantiate makes live copies.
        public static GameObject Prefab(string path)
        {
            GameObject prefab = new GameObject(LeafName(path));
            Engine.MarkAsset(prefab);
            Resources.assets[path] = new Object[] { prefab };
            return prefab;
        }

        // Resources.Load(path) returns assets[0]; LoadAll<T>(path) returns the assets of type T.
        public static void PlaceResource(string path, params Object[] assets)
        {
            foreach (Object asset in assets)
            {
                GameObject go = asset as GameObject;
                if (go != null && !go.isAsset)
                    Engine.MarkAsset(go);
            }
            Object[] copy = new Object[assets.Length];
            Array.Copy(assets, copy, assets.Length);
            Resources.assets[path] = copy;
        }

        // Blank placeholder sprites named "<leaf>_0", "<leaf>_1", ... placed at the path.
        public static Sprite[] PlaceBlankSprites(string path, int count)
        {
            string leaf = LeafName(path);
            Sprite[] sprites = new Sprite[count];
            for (int i = 0; i < count; i++)
            {
                sprites[i] = new Sprite();
                sprites[i].name = leaf + "_" + i;
            }
            Object[] assets = new Object[count];
            Array.Copy(sprites, assets, count);
            Resources.assets[path] = assets;
            return sprites;
        }

        // Sends a message with these arguments to every component of every active scene object
        // (Application.Quit sends OnApplicationQuit).
        internal static void Broadcast(string message, params object[] args)
        {
            foreach (Component c in Engine.ActiveComponents())
            {
                if (!c.destroyed)
                    Messages.Broadcast(c, message, args);
            }
        }

        private static string LeafName(string path)
        {
            return path.Substring(path.LastIndexOf('/') + 1);
        }
    }
}
