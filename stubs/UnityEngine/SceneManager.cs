// Stand-in for the Unity engine (UnityEngine.dll): SceneManager and Scene over the host's registered scene builders. Not Unity's code.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name { get { return sceneName ?? ""; } }
    }

    public static class SceneManager
    {
        // The scene is rebuilt at the end of the current frame.
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
        public static Scene GetActiveScene() { return new Scene(Engine.activeScene); }
    }
}
