// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are registered by the host by name
// (Host.RegisterScene). LoadScene loads between frames; LoadSceneAsync's progress rises to 0.9 over three frames,
// then the scene loads and isDone turns true.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        internal void Finish() { isDone = true; progress = 1; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string active = "";
        public static Scene GetActiveScene() => new Scene { name = active };
        static bool Known(string name)
        {
            if (Host.scenes.ContainsKey(name)) return true;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return false;
        }
        public static void LoadScene(string sceneName)
        {
            if (Known(sceneName)) Host.pendingScene = sceneName;
        }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Known(sceneName)) return null;
            var op = new AsyncOperation { scene = sceneName };
            Host.loads.Add(op);
            return op;
        }
    }
}
