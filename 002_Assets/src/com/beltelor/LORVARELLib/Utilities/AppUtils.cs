/*
 * Maps Unity's running platform to a store target: Android and iPhone players get their own value,
 * and every other platform, the editor included, gets Other.
 */
using UnityEngine;

namespace com.beltelor.LORVARELLib.Utilities {
  public enum AppTargetPlatform : byte { Android, Ios, Other }

  public static class AppUtils {
    /// <summary>The store platform the app runs for.</summary>
    public static AppTargetPlatform targetPlatform =>
      Application.platform == RuntimePlatform.Android ? AppTargetPlatform.Android
      : Application.platform == RuntimePlatform.IPhonePlayer ? AppTargetPlatform.Ios
      : AppTargetPlatform.Other;
  }
}
