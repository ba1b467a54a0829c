// Stand-in for Unity's SceneManager: a load happens at the end of the frame, and sceneLoaded lets
// the host build the scene's objects.
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static Scene activeScene;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => activeScene;

        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.RequestScene(sceneName);

        internal static void Loaded(string sceneName)
        {
            activeScene = new Scene(sceneName);
            sceneLoaded?.Invoke(activeScene, LoadSceneMode.Single);
        }
    }
}
