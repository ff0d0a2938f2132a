// Stand-in for the Unity engine's SceneManager: scene changes at the end of the frame (plain replacement; see README).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string _name;

        internal Scene(string name)
        {
            _name = name;
        }

        public string name
        {
            get { return _name; }
        }
    }

    public static class SceneManager
    {
        // Scene name -> the host's builder (Host.AddScene).
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        private static string activeScene = "";
        private static string pendingScene;

        public static Scene GetActiveScene()
        {
            return new Scene(activeScene);
        }

        // The load takes effect at the end of the frame; the caller keeps running.
        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingScene = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }

        // End of frame: every current scene object is destroyed, the builder makes the new scene's objects,
        // then the active ones get Awake and OnEnable.
        internal static void LoadPendingScene()
        {
            if (pendingScene == null)
                return;
            string sceneName = pendingScene;
            pendingScene = null;

            Engine.DestroyScene();
            activeScene = sceneName;
            Engine.building = true;
            try
            {
                builders[sceneName]();
            }
            finally
            {
                Engine.building = false;
            }
            Engine.ActivateScene();
        }
    }
}
