/*
 * Sequence helpers for text rendering, dictionaries, Option-based searches and weighted random
 * picks. Searches walk the sequence once and stop at the first match. minBy and
 * randomElementByWeight return None on empty input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Data.typeclasses;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class IEnumerableExts {
    public static string mkString(this IEnumerable e, string separator = ", ") =>
      string.Join(separator, e.Cast<object>());

    public static string mkStringEnum<A>(this IEnumerable<A> e, string separator = ", ", string start = "[", string end = "]") =>
      start + string.Join(separator, e) + end;

    /// <summary>[a, b, c], with nested collections rendered the same way.</summary>
    public static string asString(this IEnumerable e) =>
      "[" + string.Join(", ", e.Cast<object>().Select(o => o is IEnumerable n && o is not string ? n.asString() : o?.ToString())) + "]";

    public static IDictionary<K, V> toDict<A, K, V>(this IEnumerable<A> e, Fn<A, K> key, Fn<A, V> value) =>
      e.ToDictionary(a => key(a), a => value(a));

    public static IEnumerable<B> collect<A, B>(this IEnumerable<A> e, Fn<A, Option<B>> collector) {
      // This is lazy: nothing runs until the result is enumerated, and the collector is called
      // again on each enumeration.
      foreach (var a in e) foreach (var b in collector(a)) yield return b;
    }

    public static IEnumerable<A> flatten<A>(this IEnumerable<IEnumerable<A>> e) => e.SelectMany(a => a);

    public static Option<A> find<A>(this IEnumerable<A> e, Fn<A, bool> predicate) {
      foreach (var a in e) if (predicate(a)) return new Option<A>(a);
      return Option<A>.None;
    }

    public static Option<int> indexWhere<A>(this IList<A> list, Fn<A, bool> predicate) {
      for (var i = 0; i < list.Count; i++) if (predicate(list[i])) return new Option<int>(i);
      return Option<int>.None;
    }

    /// <summary>The first element with the least key.</summary>
    public static Option<A> minBy<A, B>(this IEnumerable<A> e, Comparable<B> cmp, Fn<A, B> key) {
      var res = Option<A>.None;
      var min = default(B);
      foreach (var a in e) {
        var k = key(a);
        // The first element always sets the minimum. The strict < keeps the earlier of equal keys,
        // so keys 3, 1, 1 give the second element.
        if (res.isEmpty || cmp.compare(k, min) < 0) {
          res = new Option<A>(a);
          min = k;
        }
      }
      return res;
    }

    static readonly Random random = new Random();

    /// <summary>Picks an element with chance proportional to its weight; None if all weights are 0.</summary>
    public static Option<A> randomElementByWeight<A>(this IEnumerable<A> e, Fn<A, float> weight) {
      var arr = e.ToArray();
      // weight is called again in the loop below, so it must give the same result for an element
      // each time.
      var total = arr.Sum(a => weight(a));
      if (total <= 0) return Option<A>.None;
      // With weights 1, 0, 3 the total is 4. A pick of 2.5 passes the first element (2.5 - 1 =
      // 1.5), skips the zero weight and lands on the third, since 1.5 < 3.
      var pick = random.NextDouble() * total;
      foreach (var a in arr) {
        var w = weight(a);
        if (w > 0 && pick < w) return new Option<A>(a);
        pick -= w;
      }
      // Reached, for example, when float rounding leaves pick at or past the sum of the weights;
      // the last element with a positive weight is returned.
      return arr.Where(a => weight(a) > 0).LastOrDefault().some();
    }
  }
}
