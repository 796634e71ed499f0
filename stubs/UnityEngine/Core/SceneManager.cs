// Stand-in for UnityEngine.SceneManagement: scenes are names only; a load takes effect at the next frame
// and whoever handles sceneLoaded (the example, a test) creates the scene's objects.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        private readonly string m_Name;
        internal Scene(string name) { m_Name = name ?? ""; }
        public string name => m_Name ?? "";
        public bool IsValid() => !string.IsNullOrEmpty(m_Name);
        public int buildIndex => -1;
        public override string ToString() => name;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, Scene> activeSceneChanged;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        public static Scene GetActiveScene() => new Scene(Engine.ActiveSceneName);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.RequestScene(sceneName);

        internal static void RaiseLoaded(Scene old, Scene scene)
        {
            if (old.IsValid()) sceneUnloaded?.Invoke(old);
            activeSceneChanged?.Invoke(old, scene);
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }
    }
}
