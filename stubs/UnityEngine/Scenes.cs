// Stand-in for the Unity engine's API: SceneManager, Scene and AsyncOperation (scenes are built by the host, see Host.cs).
namespace UnityEngine
{
    /// <summary>A running operation; coroutines yielding it resume once isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>A scene load stops at 0.9 until allowSceneActivation.</summary>
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        private readonly Host.SceneData data;

        internal Scene(Host.SceneData data) { this.data = data; }

        public string name { get { return data == null ? null : data.name; } }
        public int buildIndex { get { return data == null ? -1 : data.buildIndex; } }
        public bool isLoaded { get { return data != null && data.loaded; } }
        internal Host.SceneData Data { get { return data; } }
    }

    /// <summary>
    /// Loads happen at the start of the next Host.Step: a single load destroys the objects of every loaded scene (except
    /// DontDestroyOnLoad ones), then Host.SceneBuilder builds the new scene, which becomes active.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { LoadScene(Host.SceneName(sceneBuildIndex), LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Host.QueueLoad(sceneName, mode, null); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            return Host.QueueLoad(sceneName, LoadSceneMode.Single, op) ? op : null;
        }

        public static Scene GetActiveScene() { return new Scene(Host.activeScene); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Host.activeScene = scene.Data;
            return true;
        }

        /// <summary>A loaded scene with this name, or an invalid Scene.</summary>
        public static Scene GetSceneByName(string name)
        {
            foreach (Host.SceneData s in Host.scenes)
                if (s.name == name) return new Scene(s);
            return new Scene(null);
        }

        /// <summary>Unloads the loaded scene with this build index at once, destroying its objects; false if none is loaded.</summary>
        public static bool UnloadScene(int sceneBuildIndex)
        {
            foreach (Host.SceneData s in Host.scenes.ToArray())
            {
                if (s.buildIndex != sceneBuildIndex) continue;
                Host.UnloadNow(s);
                return true;
            }
            return false;
        }
    }
}
