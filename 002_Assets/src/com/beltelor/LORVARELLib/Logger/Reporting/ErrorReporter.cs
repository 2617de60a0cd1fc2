using UnityEngine;

namespace com.beltelor.LORVARELLib.Logger.Reporting {
  public static class ErrorReporter {
    public struct AppInfo {
      public readonly string bundleIdentifier, productVersion, productName;

      public AppInfo(string bundleIdentifier, string productVersion, string productName) {
        this.bundleIdentifier = bundleIdentifier;
        this.productVersion = productVersion;
        this.productName = productName;
      }
    }

    public struct ErrorData {
      public readonly LogType errorType;
      public readonly string message, backtrace;

      public ErrorData(LogType errorType, string message, string backtrace) {
        this.errorType = errorType;
        this.message = message;
        this.backtrace = backtrace;
      }

      public override string ToString() => $"{errorType}: {message}\n{backtrace}";
    }

    public delegate void OnError(ErrorData data);

    /// <summary>Hands every error and exception that Unity logs to onError.</summary>
    public static void registerToUnity(OnError onError) {
      Application.logMessageReceived += (message, backtrace, type) => {
        if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
          onError(new ErrorData(type, message, backtrace));
      };
    }
  }
}
