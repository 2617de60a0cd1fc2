/*
 * Declares two- and three-field tuples in System, with field-by-field equality, HashCode.Combine
 * hashing and "(a,b)" style ToString.
 */
using System.Collections.Generic;

namespace System {
  public struct Tpl<A, B> : IEquatable<Tpl<A, B>> {
    public readonly A _1;
    public readonly B _2;

    public Tpl(A _1, B _2) {
      this._1 = _1;
      this._2 = _2;
    }

    /// <summary>
    /// Spreads the fields into a function's arguments, e.g. t(2, 3).ua((a, b) =&gt; a * b) gives 6.
    /// </summary>
    public R ua<R>(Fn<A, B, R> f) => f(_1, _2);

    /// <summary>
    /// Each field is compared with its type's default comparer, so reference fields use their own
    /// Equals.
    /// </summary>
    public bool Equals(Tpl<A, B> other) =>
      EqualityComparer<A>.Default.Equals(_1, other._1) && EqualityComparer<B>.Default.Equals(_2, other._2);
    public override bool Equals(object obj) => obj is Tpl<A, B> t && Equals(t);
    public override int GetHashCode() => HashCode.Combine(_1, _2);
    /// <summary>
    /// Puts no space after the commas: a tuple of 1 and 2 renders as "(1,2)".
    /// </summary>
    public override string ToString() => $"({_1},{_2})";
  }

  public struct Tpl<A, B, C> : IEquatable<Tpl<A, B, C>> {
    public readonly A _1;
    public readonly B _2;
    public readonly C _3;

    public Tpl(A _1, B _2, C _3) {
      this._1 = _1;
      this._2 = _2;
      this._3 = _3;
    }

    public R ua<R>(Fn<A, B, C, R> f) => f(_1, _2, _3);

    public bool Equals(Tpl<A, B, C> other) =>
      EqualityComparer<A>.Default.Equals(_1, other._1) && EqualityComparer<B>.Default.Equals(_2, other._2)
      && EqualityComparer<C>.Default.Equals(_3, other._3);
    public override bool Equals(object obj) => obj is Tpl<A, B, C> t && Equals(t);
    public override int GetHashCode() => HashCode.Combine(_1, _2, _3);
    public override string ToString() => $"({_1},{_2},{_3})";
  }
}
