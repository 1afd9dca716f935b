// Stand-in for the Unity engine: scene loading. The game stand-in builds each scene in code.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void Clear() { sceneLoaded = null; }

        /// <summary>Destroys every object not marked DontDestroyOnLoad, lets the game build the scene, then raises sceneLoaded.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.Unload();
            Engine.SceneBuilder?.Invoke(sceneName);
            sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
        }
    }
}
