/*
 * Wraps a Java Throwable and reads its message through getMessage.
 */
using UnityEngine;

namespace com.beltelor.LORVARELLib.Android.Bindings.java.lang {
  public class Throwable : Binding {
    public Throwable(AndroidJavaObject java) : base(java) { }

    public string message => java.Call<string>("getMessage");
  }
}
