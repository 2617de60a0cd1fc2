using System;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Functional {
  /// <summary>Runs a function once per argument and keeps its result for later calls.</summary>
  public class Once<A, B> {
    readonly Fn<A, B> f;
    readonly Dictionary<A, B> results = new Dictionary<A, B>();

    public Once(Fn<A, B> f) { this.f = f; }

    public B run(A a) {
      if (!results.TryGetValue(a, out var b)) {
        b = f(a);
        results.Add(a, b);
      }
      return b;
    }
  }

  public static class Once {
    public struct Builder<A> {
      public Once<A, B> to<B>(Fn<A, B> f) => new Once<A, B>(f);
    }

    public static Builder<A> from<A>() => new Builder<A>();
  }
}
