using UnityEngine;

namespace com.beltelor.LORVARELLib.Android {
  /// <summary>A C# object that Java calls through the named Java interface.</summary>
  public class JavaProxy : AndroidJavaProxy {
    public JavaProxy(string javaInterface) : base(javaInterface) { }
  }
}
