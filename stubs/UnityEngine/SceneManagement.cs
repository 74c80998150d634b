// Stand-in for the Unity engine: scene loading by build index or name; a load takes effect at the end
// of the frame.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
        public bool IsValid() => name != null && World.loadedScenes.Contains(name);
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => World.Queue(sceneBuildIndex, null, mode);
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => World.Queue(-1, sceneName, mode);
        public static Scene GetSceneByName(string name) => new Scene { name = name, buildIndex = -1 };
        public static Scene GetActiveScene() => new Scene { buildIndex = World.activeScene, name = World.scenes[World.activeScene].name };
    }
}
