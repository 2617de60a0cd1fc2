/*
 * Wraps a Java Activity; it adds nothing to what Context offers.
 */
using com.beltelor.LORVARELLib.Android.Bindings.android.content;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Android.Bindings.android.app {
  public class Activity : Context {
    public Activity(AndroidJavaObject java) : base(java) { }
  }
}
