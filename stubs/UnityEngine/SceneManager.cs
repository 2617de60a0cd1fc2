// Stand-in for the Unity engine's SceneManager: loading a scene by name hands it to the host (EngineHost.onLoadScene).
namespace UnityEngine.SceneManagement {
  public struct Scene {
    public string name { get; internal set; }
    public int buildIndex { get; internal set; }
    public bool IsValid() => name != null;
  }

  public enum LoadSceneMode { Single, Additive }

  public static class SceneManager {
    internal static Scene active = new Scene { name = "", buildIndex = 0 };

    // Told after each load, once the host has built the scene.
    public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
    internal static void loaded() => sceneLoaded?.Invoke(active, LoadSceneMode.Single);
    internal static void reset() => sceneLoaded = null;

    public static Scene GetActiveScene() => active;
    // Like Unity, the load happens at the start of the next frame.
    public static void LoadScene(string sceneName) => EngineHost.pendingScene = sceneName;
    public static void LoadScene(int sceneBuildIndex) => LoadScene(EngineHost.sceneName(sceneBuildIndex));
  }
}
