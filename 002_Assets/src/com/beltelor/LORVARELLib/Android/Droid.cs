/*
 * Short forms of Unity's AndroidJavaClass and AndroidJavaObject calls. Several names are aliases:
 * jc calls javaClass, and callStaticObjectMethod calls csjo, which calls callStatic_.
 */
using UnityEngine;

namespace com.beltelor.LORVARELLib.Android {
  /// <summary>Short forms of the JNI calls.</summary>
  public static class Droid {
    /// <summary>
    /// Makes a new AndroidJavaClass on each call; callers that need the class often keep it in a
    /// field.
    /// </summary>
    public static AndroidJavaClass javaClass(string name) => new AndroidJavaClass(name);
    public static AndroidJavaClass jc(string name) => javaClass(name);

    public static AndroidJavaObject javaObject(string name, params object[] args) =>
      new AndroidJavaObject(name, args);

    /// <summary>
    /// Builds an android.content.Intent through its constructor that takes an action string.
    /// </summary>
    public static AndroidJavaObject intent(string action) => javaObject("android.content.Intent", action);

    /// <summary>
    /// Reads a static field of the class as a Java object.
    /// </summary>
    public static AndroidJavaObject gsjo(AndroidJavaClass klass, string field) =>
      klass.GetStatic<AndroidJavaObject>(field);

    public static AndroidJavaObject cjo(AndroidJavaObject obj, string method, params object[] args) =>
      obj.Call<AndroidJavaObject>(method, args);

    /// <summary>
    /// An extension method, so obj.c&lt;int&gt;("hashCode") calls the method and returns its value
    /// as an int.
    /// </summary>
    public static A c<A>(this AndroidJavaObject obj, string method, params object[] args) =>
      obj.Call<A>(method, args);

    public static A callStatic_<A>(AndroidJavaClass klass, string method, params object[] args) =>
      klass.CallStatic<A>(method, args);

    /// <summary>
    /// An extension form of callStatic_ that returns a Java object.
    /// </summary>
    public static AndroidJavaObject csjo(this AndroidJavaClass klass, string method, params object[] args) =>
      callStatic_<AndroidJavaObject>(klass, method, args);

    public static AndroidJavaObject callStaticObjectMethod(
      AndroidJavaClass klass, string method, params object[] args
    ) => csjo(klass, method, args);
  }
}
