/*
 * Wraps constants of a Java enum class in C#: the class is looked up once, and each call to a
 * reads one static constant and passes it to create.
 */
using System;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Android.Bindings {
  /// <summary>Reads the constants of a Java enum class.</summary>
  public class EnumBuilder<A> {
    readonly AndroidJavaClass klass;
    readonly Fn<AndroidJavaObject, A> create;

    public EnumBuilder(AndroidJavaClass klass, Fn<AndroidJavaObject, A> create) {
      this.klass = klass;
      this.create = create;
    }

    /// <summary>
    /// For example, a("FOO") reads the static field FOO and returns create's wrapper of it.
    /// </summary>
    public A a(string constName) => create(klass.GetStatic<AndroidJavaObject>(constName));
  }

  public static class EnumBuilder {
    public static EnumBuilder<A> a<A>(string javaClass, Fn<AndroidJavaObject, A> create) =>
      new EnumBuilder<A>(Droid.javaClass(javaClass), create);
  }
}
