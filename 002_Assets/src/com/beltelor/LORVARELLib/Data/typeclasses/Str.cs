using System;

namespace com.beltelor.LORVARELLib.Data.typeclasses {
  /// <summary>A type that renders itself for logs and reports.</summary>
  public interface IStr {
    string asString();
  }

  /// <summary>Renders values of A as strings.</summary>
  public interface Str<in A> {
    string asString(A a);
  }

  public static class Str {
    public class LambdaStr<A> : Str<A> {
      readonly Fn<A, string> f;
      public LambdaStr(Fn<A, string> f) { this.f = f; }
      public string asString(A a) => f(a);
    }

    public static string s<A>(A a, Str<A> str) => str.asString(a);
    public static string s(long v) => v.ToString();
  }
}
