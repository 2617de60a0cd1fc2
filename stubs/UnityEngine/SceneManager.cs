// Stand-in for the Unity engine's SceneManager: loading a scene by name hands it to the host (EngineHost.onLoadScene).
namespace UnityEngine.SceneManagement {
  public struct Scene {
    public string name { get; internal set; }
    public int buildIndex { get; internal set; }
    public bool IsValid() => name != null;
  }

  public static class SceneManager {
    internal static Scene active = new Scene { name = "", buildIndex = 0 };

    public static Scene GetActiveScene() => active;
    // Like Unity, the load happens at the start of the next frame.
    public static void LoadScene(string sceneName) => EngineHost.pendingScene = sceneName;
    public static void LoadScene(int sceneBuildIndex) => LoadScene(EngineHost.sceneName(sceneBuildIndex));
  }
}
