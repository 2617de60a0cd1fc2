/*
 * Sends log messages through an ILog. The extension methods check willLog against the level before
 * building and sending the text. The static Log class forwards to one default logger that writes
 * to the Unity console, and withScope wraps a logger to prefix its messages.
 */
using System;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Logger {
  public interface ILog {
    Log.Level level { get; set; }
    bool willLog(Log.Level l);
    void log(Log.Level l, string msg);
  }

  /// <summary>
  /// Static front of the default logger. rdebug is a debug message kept in release builds.
  /// </summary>
  public static class Log {
    /// <summary>
    /// Declaration order gives VERBOSE the lowest value and ERROR the highest, and willLog compares
    /// these numbers.
    /// </summary>
    public enum Level : byte { VERBOSE, DEBUG, INFO, WARN, ERROR }

    public static readonly ILog defaultLogger = new UnityLog();

    public static bool isDebug => defaultLogger.isDebug();
    public static bool isInfo => defaultLogger.isInfo();
    public static bool isWarn => defaultLogger.isWarn();
    public static bool isError => defaultLogger.isError();

    public static void rdebug(object msg, UnityEngine.Object context = null) => defaultLogger.debug(msg);
    public static void info(object msg) => defaultLogger.info(msg);
    public static void warn(object msg, UnityEngine.Object context = null) => defaultLogger.warn(msg);
    public static void error(object msg, UnityEngine.Object context = null) => defaultLogger.error(msg);
    public static void error(string msg, Exception e) => defaultLogger.error(msg, e);

    class UnityLog : ILog {
      /// <summary>
      /// At INFO, debug and verbose messages, rdebug's included, are dropped until the level is
      /// lowered.
      /// </summary>
      public Level level { get; set; } = Level.INFO;

      /// <summary>
      /// A level lets through itself and every level above it: at INFO, WARN passes while DEBUG is
      /// dropped.
      /// </summary>
      public bool willLog(Level l) => l >= level;

      public void log(Level l, string msg) {
        var line = $"[{l}] {msg}";
        // ERROR goes to LogError, WARN to LogWarning, and VERBOSE, DEBUG and INFO to Log, each
        // line prefixed like "[WARN] text".
        if (l >= Level.ERROR) UnityEngine.Debug.LogError(line);
        else if (l == Level.WARN) UnityEngine.Debug.LogWarning(line);
        else UnityEngine.Debug.Log(line);
      }
    }
  }

  public static class ILogExts {
    public static bool isDebug(this ILog log) => log.willLog(Log.Level.DEBUG);
    public static bool isInfo(this ILog log) => log.willLog(Log.Level.INFO);
    public static bool isWarn(this ILog log) => log.willLog(Log.Level.WARN);
    public static bool isError(this ILog log) => log.willLog(Log.Level.ERROR);

    static void logIf(ILog log, Log.Level l, object msg) {
      // The level is checked before ToString, so a dropped message costs no formatting; a null
      // message is passed on as null.
      if (log.willLog(l)) log.log(l, msg?.ToString());
    }

    public static void debug(this ILog log, object msg) => logIf(log, Log.Level.DEBUG, msg);
    public static void info(this ILog log, object msg) => logIf(log, Log.Level.INFO, msg);
    public static void warn(this ILog log, object msg) => logIf(log, Log.Level.WARN, msg);
    public static void error(this ILog log, object msg) => logIf(log, Log.Level.ERROR, msg);
    public static void error(this ILog log, string msg, Exception e) => logIf(log, Log.Level.ERROR, $"{msg}\n{e}");

    /// <summary>A logger that prefixes every message with [scope].</summary>
    public static ILog withScope(this ILog log, string scope) => new ScopedLog(log, scope);

    class ScopedLog : ILog {
      readonly ILog backing;
      readonly string scope;

      public ScopedLog(ILog backing, string scope) {
        this.backing = backing;
        this.scope = scope;
      }

      /// <summary>
      /// The level is shared: setting it on a scoped logger changes the backing logger and every
      /// other scope over it.
      /// </summary>
      public Log.Level level { get => backing.level; set => backing.level = value; }
      public bool willLog(Log.Level l) => backing.willLog(l);
      /// <summary>
      /// Scopes nest from the outside in, e.g. scope net over the Unity logger writes "[WARN] [net]
      /// text".
      /// </summary>
      public void log(Log.Level l, string msg) => backing.log(l, $"[{scope}] {msg}");
    }
  }
}
