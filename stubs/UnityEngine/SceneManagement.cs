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

    public struct Scene
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data)
        {
            m_Data = data;
        }

        public string name => m_Data?.name;

        public int handle => m_Data?.handle ?? 0;

        public bool isLoaded => m_Data != null && m_Data.isLoaded;

        public bool IsValid() => m_Data != null;

        public GameObject[] GetRootGameObjects()
        {
            var data = m_Data;
            return Engine.RootObjects().Where(g => g.m_Scene == data).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a.m_Data == b.m_Data;

        public static bool operator !=(Scene a, Scene b) => a.m_Data != b.m_Data;

        public override bool Equals(object other) => other is Scene s && s.m_Data == m_Data;

        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount => Engine.LoadedScenes.Count();

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode) => sceneLoaded?.Invoke(scene, mode);

        internal static void ClearEvents() => sceneLoaded = null;

        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);

        public static Scene GetSceneByName(string name) => new Scene(Engine.LoadedScenes.FirstOrDefault(s => s.name == name));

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
