/*
 * Gives access to the activity Unity runs in and reads facts about the app and device over JNI:
 * the package name, version code, install referrer and tablet class. runOnUI posts work to the
 * Android UI thread, and its Future form completes with the value the function returns there.
 */
using System;
using com.beltelor.LORVARELLib.Android.Bindings.android.app;
using com.beltelor.LORVARELLib.Android.Bindings.com.beltelor.tlplib;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Android {
  /// <summary>The activity that Unity runs in, and its UI thread.</summary>
  public static class AndroidActivity {
    /// <summary>
    /// Read once, when the class is first used, from the static currentActivity field of
    /// UnityPlayer.
    /// </summary>
    public static readonly Activity current = new Activity(
      Droid.javaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity")
    );
    public static Activity activity => current;

    public static string packageName => current.java.Call<string>("getPackageName");

    /// <summary>
    /// Every read makes fresh JNI calls. getPackageInfo is passed flags 0 for no extra data, and
    /// the int versionCode field is read.
    /// </summary>
    public static int versionCode =>
      current.java.Call<AndroidJavaObject>("getPackageManager")
        .Call<AndroidJavaObject>("getPackageInfo", packageName, 0).Get<int>("versionCode");

    /// <summary>
    /// Asks the library's Java bridge every time it is read, and wraps the result with F.opt.
    /// </summary>
    public static Option<string> installReferrer =>
      F.opt(LORVARELBridge.klass.CallStatic<string>("getInstallReferrer"));

    /// <summary>Android's own tablet line: the smallest screen side is at least 600 dp.</summary>
    public static bool isTablet =>
      current.java.Call<AndroidJavaObject>("getResources").Call<AndroidJavaObject>("getConfiguration")
        .Get<int>("smallestScreenWidthDp") >= 600;

    /// <summary>
    /// The action is queued on the UI thread, so this method returns before the action runs.
    /// </summary>
    public static void runOnUI(Action action) =>
      current.java.Call("runOnUiThread", new AndroidJavaRunnable(() => action()));

    /// <summary>
    /// The promise is completed on the UI thread with f's value, so code waiting on the future
    /// resumes only after f has run there.
    /// </summary>
    public static Future<A> runOnUI<A>(Fn<A> f) => Future<A>.async(p => runOnUI(() => p.complete(f())));
  }
}
