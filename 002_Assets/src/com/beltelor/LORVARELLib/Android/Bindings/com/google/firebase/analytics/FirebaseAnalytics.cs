/*
 * Sends FirebaseEvent values to Firebase Analytics for the current activity, copying each
 * parameter into a Java Bundle by its type.
 */
using UnityEngine;

namespace com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics {
  /// <summary>Firebase Analytics of the activity: logs events with their parameters in a Bundle.</summary>
  public class FirebaseAnalytics : Binding {
    FirebaseAnalytics(AndroidJavaObject java) : base(java) { }

    /// <summary>
    /// Each read calls getInstance again and returns a new wrapper.
    /// </summary>
    public static FirebaseAnalytics instance => new FirebaseAnalytics(
      Droid.javaClass("com.google.firebase.analytics.FirebaseAnalytics")
        .CallStatic<AndroidJavaObject>("getInstance", AndroidActivity.current.java)
    );

    public void logEvent(FirebaseEvent evt) {
      var bundle = Droid.javaObject("android.os.Bundle");
      foreach (var kv in evt.parameters) {
        // The value is boxed; its runtime type then picks putString or putLong, and any other
        // value, which is a double, goes to putDouble.
        var v = kv.Value.fold<object>(s => s, l => l, d => d);
        bundle.Call(v is string ? "putString" : v is long ? "putLong" : "putDouble", kv.Key, v);
      }
      java.Call("logEvent", evt.name, bundle);
    }
  }
}
