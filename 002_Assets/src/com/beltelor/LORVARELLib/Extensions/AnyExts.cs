using System;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class AnyExts {
    public static Option<A> some<A>(this A a) => new Option<A>(a);
    /// <summary>None for null or a destroyed engine object.</summary>
    public static Option<A> opt<A>(this A a) => F.opt(a);
    /// <summary>Runs the action on the value and returns the value.</summary>
    public static A tap<A>(this A a, Act<A> action) {
      action(a);
      return a;
    }
    public static B mapVal<A, B>(this A a, Fn<A, B> mapper) => mapper(a);
    /// <summary>Some(a) when the condition holds.</summary>
    public static Option<A> opt<A>(this bool condition, A a) => condition ? new Option<A>(a) : Option<A>.None;
  }
}
