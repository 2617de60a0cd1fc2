/*
 * Wraps a Java Context and reaches its telephony service.
 */
using com.beltelor.LORVARELLib.Android.Bindings.android.telephony;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Android.Bindings.android.content {
  public class Context : Binding {
    public Context(AndroidJavaObject java) : base(java) { }

    /// <summary>
    /// Each read calls getSystemService("phone") again and wraps the new result.
    /// </summary>
    public TelephonyManager telephonyManager =>
      new TelephonyManager(java.Call<AndroidJavaObject>("getSystemService", "phone"));
  }
}
