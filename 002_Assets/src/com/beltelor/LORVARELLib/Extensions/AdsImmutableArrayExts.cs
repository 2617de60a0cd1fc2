/*
 * Maps an ImmutableArray into a new one.
 */
using System;
using System.Collections.Immutable;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class AdsImmutableArrayExts {
    public static ImmutableArray<B> map<A, B>(this ImmutableArray<A> arr, Fn<A, B> f) {
      var b = ImmutableArray.CreateBuilder<B>(arr.Length);
      foreach (var a in arr) b.Add(f(a));
      // MoveToImmutable needs the count to equal the capacity, and one Add per element ensures it.
      return b.MoveToImmutable();
    }
  }
}
