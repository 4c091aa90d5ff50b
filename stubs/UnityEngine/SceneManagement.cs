// Stand-in for UnityEngine.SceneManagement and AsyncOperation (Unity is not here): scenes are built by the
// builders the host registers with Engine.RegisterScene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly int handle;
        internal Scene(int handle, string name, int buildIndex) { this.handle = handle; this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.activeScene;
        public static void LoadScene(string sceneName) => Engine.LoadScene(Engine.SceneIndex(sceneName, -1));
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(Engine.SceneIndex(null, sceneBuildIndex));
        public static AsyncOperation LoadSceneAsync(string sceneName) => Load(Engine.SceneIndex(sceneName, -1));
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Load(Engine.SceneIndex(null, sceneBuildIndex));

        private static AsyncOperation Load(int index)
        {
            if (index < 0) return null;
            var op = new AsyncOperation();
            op.activate = () => Engine.LoadScene(index, op.Loaded);
            Engine.loads.Add(op);
            return op;
        }
    }
}

namespace UnityEngine
{
    /// <summary>A scene load taking about a second: progress climbs to 0.9, then the scene is activated when allowed.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal System.Action activate;
        public float progress { get; private set; }
        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; } = true;

        internal void Step()
        {
            progress = Mathf.Min(0.9f, progress + 0.9f * Time.deltaTime);
            if (progress < 0.9f || !allowSceneActivation) return;
            Engine.loads.Remove(this);
            activate();
        }

        internal void Loaded()
        {
            progress = 1;
            isDone = true;
        }
    }
}
