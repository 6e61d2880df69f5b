// Stand-in for UnityEngine.SceneManagement.SceneManager / Scene and UnityEngine.Rendering.SplashScreen
// (Unity engine scenes): scenes are registered by the start as builder functions; loading one destroys
// every object not kept by DontDestroyOnLoad, builds the new scene, then wakes it (Awake for all before
// any Start). A load requested during a frame happens at the end of that frame, as in the engine; one
// requested between frames (by the start or a test) happens at once.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        /// <summary>Raised once a scene is built and awake, before any of its Start.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        private static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        private static Scene active = new Scene { buildIndex = -1, name = "" };
        private static int? pending;
        private static bool loading;

        /// <summary>Stand-in API: registers the scene with this build index and name; build() creates its
        /// objects. Registrations survive Engine.Reset.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int sceneBuildIndex)
        {
            if (!scenes.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pending = sceneBuildIndex;
            if (!Engine.InFrame) LoadPending();
        }

        public static void LoadScene(string sceneName)
        {
            foreach (KeyValuePair<int, KeyValuePair<string, Action>> scene in scenes)
                if (scene.Value.Key == sceneName)
                {
                    LoadScene(scene.Key);
                    return;
                }
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
        }

        internal static void LoadPending()
        {
            if (loading) return;
            loading = true;
            try
            {
                while (pending.HasValue)
                {
                    int index = pending.Value;
                    pending = null;
                    active = new Scene { buildIndex = index, name = scenes[index].Key };
                    Engine.ReplaceScene(scenes[index].Value);
                    sceneLoaded?.Invoke(active, LoadSceneMode.Single);
                }
            }
            finally { loading = false; }
        }

        internal static void Reset()
        {
            active = new Scene { buildIndex = -1, name = "" };
            pending = null;
            loading = false;
        }
    }
}

namespace UnityEngine.Rendering
{
    public static class SplashScreen
    {
        // The engine's splash shows for about 2 seconds of real time after start.
        public static bool isFinished => Time.realtimeSinceStartup >= 2f;
    }
}
