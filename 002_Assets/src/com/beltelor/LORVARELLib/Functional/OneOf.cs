/*
 * Stores one of three values under a whichOne tag; fold dispatches on the tag, and equality,
 * hashing and ToString are all built on fold.
 */
using System;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Functional {
  /// <summary>Exactly one of three values.</summary>
  public struct OneOf<A, B, C> : IEquatable<OneOf<A, B, C>> {
    public enum Choice : byte { A, B, C }

    readonly A _aValue;
    readonly B _bValue;
    readonly C _cValue;
    public readonly Choice whichOne;

    /// <summary>
    /// this() zeroes the unused fields, so default(OneOf) is Choice.A holding default(A).
    /// </summary>
    public OneOf(A a) : this() { _aValue = a; whichOne = Choice.A; }
    public OneOf(B b) : this() { _bValue = b; whichOne = Choice.B; }
    public OneOf(C c) : this() { _cValue = c; whichOne = Choice.C; }

    /// <summary>
    /// Any tag other than A or B falls through to onC.
    /// </summary>
    public R fold<R>(Fn<A, R> onA, Fn<B, R> onB, Fn<C, R> onC) =>
      whichOne == Choice.A ? onA(_aValue) : whichOne == Choice.B ? onB(_bValue) : onC(_cValue);

    /// <summary>
    /// The tags must match first, so values are compared only within the same choice.
    /// </summary>
    public bool Equals(OneOf<A, B, C> other) =>
      whichOne == other.whichOne && fold(
        a => EqualityComparer<A>.Default.Equals(a, other._aValue),
        b => EqualityComparer<B>.Default.Equals(b, other._bValue),
        c => EqualityComparer<C>.Default.Equals(c, other._cValue)
      );
    public override bool Equals(object obj) => obj is OneOf<A, B, C> o && Equals(o);
    public override int GetHashCode() => fold(a => HashCode.Combine(0, a), b => HashCode.Combine(1, b), c => HashCode.Combine(2, c));
    public override string ToString() => fold(a => $"OneOf.A({a})", b => $"OneOf.B({b})", c => $"OneOf.C({c})");

  }
}
