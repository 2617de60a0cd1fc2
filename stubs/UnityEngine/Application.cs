// Stand-in for the Unity engine's Application, Screen and their enums; the host sets the platform and the screen.
using System.IO;

namespace UnityEngine {
  public enum RuntimePlatform {
    OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
    LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
  }

  public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

  public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

  public static class Application {
    public delegate void LogCallback(string condition, string stackTrace, LogType type);
    public static event LogCallback logMessageReceived;
    internal static void log(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

    public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
    public static bool isEditor => false;
    public static bool isPlaying => true;
    public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
    public static string version { get; internal set; } = "1.0";
    public static string identifier { get; internal set; } = "com.example.game";
    public static string bundleIdentifier => identifier;
    public static int targetFrameRate { get; set; } = -1;
    public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

    static string _persistentDataPath;
    public static string persistentDataPath {
      get {
        if (_persistentDataPath == null) {
          // Kept between runs, as on a device: one folder per app.
          _persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", identifier);
          Directory.CreateDirectory(_persistentDataPath);
        }
        return _persistentDataPath;
      }
    }

    /// <summary>
    /// Only records the URL in EngineHost.openedUrls, unlike Unity, which hands it to the system to
    /// open.
    /// </summary>
    public static void OpenURL(string url) => EngineHost.openedUrls.Add(url);
    /// <summary>
    /// Only sets EngineHost.quitCalled; Unity shuts the player down.
    /// </summary>
    public static void Quit() => EngineHost.quitCalled = true;
  }

  public enum ScreenOrientation {
    Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5
  }

  public static class Screen {
    public static int width { get; internal set; } = 1920;
    public static int height { get; internal set; } = 1080;
    public static float dpi { get; internal set; } = 320;
    public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
  }
}
