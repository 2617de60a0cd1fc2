/*
 * Wraps a Java enum constant; it adds no members to Binding.
 */
using UnityEngine;

namespace com.beltelor.LORVARELLib.Android.Bindings.java.lang {
  public class Enum : Binding {
    public Enum(AndroidJavaObject java) : base(java) { }
  }
}
