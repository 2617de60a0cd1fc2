/*
 * Small helpers for sequences, lists, arrays, strings and doubles that give Option instead of
 * throwing where an index or value may be missing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class CollectionExts {
    public static bool nonEmpty<A>(this IEnumerable<A> e) => e.Any();

    public static IEnumerable<A> Concat<A>(this IEnumerable<A> e, A a) => e.Concat(new[] { a });

    /// <summary>
    /// Any index below 0, or at or past Count, gives None instead of throwing.
    /// </summary>
    public static Option<A> get<A>(this IList<A> list, int index) =>
      index >= 0 && index < list.Count ? new Option<A>(list[index]) : Option<A>.None;

    public static B[] map<A, B>(this A[] arr, Fn<A, B> mapper) => Array.ConvertAll(arr, a => mapper(a));

    public static ImmutableArray<B> toImmutable<A, B>(this A[] arr, Fn<A, B> mapper) =>
      arr.Select(a => mapper(a)).ToImmutableArray();

    static readonly Random rng = new Random();

    /// <summary>
    /// An empty array gives None. Otherwise Next(Length) picks an index from 0 to Length - 1, using
    /// one Random shared across calls.
    /// </summary>
    public static Option<A> random<A>(this A[] arr) =>
      arr.Length == 0 ? Option<A>.None : new Option<A>(arr[rng.Next(arr.Length)]);
  }

  public static class StringCollectionExts {
    /// <summary>None for null or empty text, after trimming when asked.</summary>
    public static Option<string> nonEmptyOpt(this string s, bool trim) {
      // A null string stays null through the ?., and whitespace-only text trims to empty; both
      // give None.
      var t = trim ? s?.Trim() : s;
      return string.IsNullOrEmpty(t) ? Option<string>.None : new Option<string>(t);
    }

    /// <summary>Ordinal comparison, without culture rules.</summary>
    public static bool StartsWithFast(this string s, string prefix) => s.StartsWith(prefix, StringComparison.Ordinal);
  }

  public static class NumberExts {
    public static long roundToLong(this double d) => (long) Math.Round(d);
  }
}
