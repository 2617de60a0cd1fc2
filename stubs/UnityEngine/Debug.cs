// Stand-in for the Unity engine's Debug: log calls write to the console and reach Application.logMessageReceived.
using System;

namespace UnityEngine {
  public static class Debug {
    /// <summary>
    /// Fixed true here; Unity gives true only in the editor and in development builds.
    /// </summary>
    public static bool isDebugBuild => true;

    static void write(LogType type, string message, string stackTrace = "") {
      var prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
      Console.WriteLine(prefix + message);
      Application.log(message, stackTrace, type);
    }

    public static void Log(object message) => write(LogType.Log, str(message));
    /// <summary>
    /// The context is ignored here; the Unity editor highlights it when the console entry is
    /// selected.
    /// </summary>
    public static void Log(object message, Object context) => Log(message);
    public static void LogWarning(object message) => write(LogType.Warning, str(message));
    public static void LogWarning(object message, Object context) => LogWarning(message);
    public static void LogError(object message) => write(LogType.Error, str(message));
    public static void LogError(object message, Object context) => LogError(message);
    public static void LogException(Exception exception) => write(LogType.Exception, exception.ToString(), exception.StackTrace ?? "");
    public static void LogException(Exception exception, Object context) => LogException(exception);
    public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
    public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
    public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));

    static string str(object message) => message == null ? "Null" : message.ToString();

    public static void DrawLine(Vector3 start, Vector3 end) { }
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
    public static void DrawRay(Vector3 start, Vector3 dir) { }
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
  }
}
