// Stand-in for Unity's UnityEngine.SceneManagement (the engine can't be had here): scenes are built by the
// builders the host registers (UnityHost.RegisterScene).
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    /// <summary>
    /// Unity's Scene also offers buildIndex, path, isLoaded, IsValid and GetRootGameObjects, but
    /// this stub exposes only name, which is null for a default Scene.
    /// </summary>
    public struct Scene
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data)
        {
            m_Data = data;
        }

        public string name => m_Data?.name;

    }

    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static UnityEngine.Events.UnityAction<Scene, LoadSceneMode>[] SceneLoadedHandlers =>
            sceneLoaded?.GetInvocationList().Cast<UnityEngine.Events.UnityAction<Scene, LoadSceneMode>>().ToArray()
            ?? new UnityEngine.Events.UnityAction<Scene, LoadSceneMode>[0];

        internal static void ClearEvents() => sceneLoaded = null;

        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.QueueSceneLoad(sceneName, mode, null);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            Engine.QueueSceneLoad(sceneName, mode, operation);
            return operation;
        }
    }
}
