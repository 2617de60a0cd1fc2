/*
 * Collects factory shortcuts for Option, Tpl, Either, LazyVal and Try, plus builders for immutable
 * arrays and dictionaries and helpers that throw inside expressions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace com.beltelor.LORVARELLib.Functional {
  public static class F {
    public static readonly Unit unit = Unit.instance;

    public static Option<A> some<A>(A a) => new Option<A>(a);
    public static Option<A> none<A>() => Option<A>.None;

    /// <summary>None for null, and for a destroyed engine object, which compares equal to null.</summary>
    public static Option<A> opt<A>(A a) =>
      a == null || (a is UnityEngine.Object o && !o) ? Option<A>.None : new Option<A>(a);

    public static Tpl<A, B> t<A, B>(A a, B b) => new Tpl<A, B>(a, b);
    public static Tpl<A, B, C> t<A, B, C>(A a, B b, C c) => new Tpl<A, B, C>(a, b, c);

    public static Either<L, R> left<L, R>(L l) => new Either<L, R>(l);
    public static Either<L, R> right<L, R>(R r) => new Either<L, R>(r);

    public static LazyVal<A> lazy<A>(Fn<A> f) => new LazyVal<A>(f);

    /// <summary>
    /// Any exception thrown by f becomes a failed Try instead of propagating.
    /// </summary>
    public static Try<A> doTry<A>(Fn<A> f) {
      try { return new Try<A>(f()); }
      catch (Exception e) { return new Try<A>(e); }
    }

    /// <summary>
    /// The builder is sized to count and gets exactly count items, which MoveToImmutable requires;
    /// e.g. count 3 gives [f(0), f(1), f(2)].
    /// </summary>
    public static ImmutableArray<A> iArrayFill<A>(int count, Fn<int, A> f) {
      var b = ImmutableArray.CreateBuilder<A>(count);
      for (var i = 0; i < count; i++) b.Add(f(i));
      return b.MoveToImmutable();
    }

    public static Dictionary<K, V> dict<K, V>(params Tpl<K, V>[] pairs) {
      var d = new Dictionary<K, V>();
      // Dictionary.Add throws on a duplicate key, so repeated keys fail instead of overwriting.
      foreach (var p in pairs) d.Add(p._1, p._2);
      return d;
    }

    /// <summary>
    /// Typed as returning A so that a throw fits where an expression of that type is needed, e.g.
    /// in a ternary.
    /// </summary>
    public static A throws<A>(Exception e) => throw e;

    public static A matchErr<A>(string type, string value) =>
      throw new ArgumentOutOfRangeException(type, value, $"Unknown {type} value: {value}");
  }

  public static class FunctionalExts {
    public static LeftEither<A> left<A>(this A a) => new LeftEither<A>(a);
    public static RightEither<A> right<A>(this A a) => new RightEither<A>(a);
  }
}
