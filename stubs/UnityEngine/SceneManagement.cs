// Stand-in for UnityEngine.SceneManagement: LoadScene destroys the scene's objects (not the
// DontDestroyOnLoad ones) at the end of the frame, makes the named scene active and raises sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { Player.RequestScene(sceneName); }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { Player.RequestScene(sceneName); }

        internal static void SetActive(string name)
        {
            active = new Scene { name = name };
            Debug.Log("Scene loaded: " + name);
            // As in Unity, a handler's exception is logged and the scene goes on.
            try { sceneLoaded?.Invoke(active, LoadSceneMode.Single); }
            catch (System.Exception e) { Debug.LogException(e); }
        }

        internal static void ResetHandlers() { sceneLoaded = null; active = default(Scene); }
    }
}
