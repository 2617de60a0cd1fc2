/*
 * Holds one of two values, Left A or Right B, told apart by isRight. Every operation branches on
 * that flag and touches only the stored side, so a Left passes through mapRight, flatMapRight and
 * toTry unchanged while a Right is transformed. Static helpers and the LeftEither and RightEither
 * halves build values when one type parameter can't be inferred.
 */
using System;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Functional {
  public struct Either<A, B> : IEquatable<Either<A, B>> {
    readonly A _left;
    readonly B _right;
    /// <summary>
    /// default(Either&lt;A, B&gt;) has isRight false, so it reads as a Left holding default(A).
    /// </summary>
    public readonly bool isRight;

    public Either(A left) {
      _left = left;
      _right = default;
      isRight = false;
    }

    public Either(B right) {
      _left = default;
      _right = right;
      isRight = true;
    }

    public bool isLeft => !isRight;
    public Option<A> leftValue => isRight ? Option<A>.None : new Option<A>(_left);
    public Option<B> rightValue => isRight ? new Option<B>(_right) : Option<B>.None;
    /// <summary>
    /// Returns the field without checking the side; on a Right this is default(A).
    /// </summary>
    public A __unsafeGetLeft => _left;
    public B __unsafeGetRight => _right;

    public static Either<A, B> Left(A a) => new Either<A, B>(a);
    public static Either<A, B> Right(B b) => new Either<A, B>(b);

    public C fold<C>(Fn<A, C> onLeft, Fn<B, C> onRight) => isRight ? onRight(_right) : onLeft(_left);
    public void voidFold(Act<A> onLeft, Act<B> onRight) {
      if (isRight) onRight(_right); else onLeft(_left);
    }

    public Either<A1, B1> map<A1, B1>(Fn<A, A1> mapLeft, Fn<B, B1> mapRight) =>
      isRight ? new Either<A1, B1>(mapRight(_right)) : new Either<A1, B1>(mapLeft(_left));
    public Either<A1, B> mapLeft<A1>(Fn<A, A1> f) =>
      isRight ? new Either<A1, B>(_right) : new Either<A1, B>(f(_left));
    public Either<A, B1> mapRight<B1>(Fn<B, B1> f) =>
      isRight ? new Either<A, B1>(f(_right)) : new Either<A, B1>(_left);
    /// <summary>
    /// Chains steps that may fail: the first Left stops the chain, e.g. Right(2) followed by a step
    /// returning Left("bad") yields Left("bad").
    /// </summary>
    public Either<A, B1> flatMapRight<B1>(Fn<B, Either<A, B1>> f) =>
      isRight ? f(_right) : new Either<A, B1>(_left);

    public Try<B> toTry(Fn<A, Exception> onLeft) =>
      isRight ? new Try<B>(_right) : new Try<B>(onLeft(_left));

    /// <summary>
    /// Equal only when both are on the same side and that side's values match; the unused field is
    /// ignored.
    /// </summary>
    public bool Equals(Either<A, B> other) =>
      isRight == other.isRight && (isRight
        ? EqualityComparer<B>.Default.Equals(_right, other._right)
        : EqualityComparer<A>.Default.Equals(_left, other._left));
    public override bool Equals(object obj) => obj is Either<A, B> e && Equals(e);
    /// <summary>
    /// Mixes in 0 or 1 so that a Left and a Right holding equal values usually hash apart.
    /// </summary>
    public override int GetHashCode() => isRight ? HashCode.Combine(1, _right) : HashCode.Combine(0, _left);
    public override string ToString() => isRight ? $"Right({_right})" : $"Left({_left})";
  }

  /// <summary>
  /// right is a function, so it runs only when cond holds.
  /// </summary>
  public static class Either {
    /// <summary>Right(right()) when cond holds, else Left(left).</summary>
    public static Either<L, R> opt<L, R>(bool cond, L left, Fn<R> right) =>
      cond ? new Either<L, R>(right()) : new Either<L, R>(left);
  }

  /// <summary>Halves of an Either whose other type is not known yet: x.left().r&lt;R&gt;().</summary>
  public struct LeftEither<A> {
    public readonly A value;
    public LeftEither(A value) { this.value = value; }
    public Either<A, R> r<R>() => new Either<A, R>(value);
  }

  public struct RightEither<B> {
    public readonly B value;
    public RightEither(B value) { this.value = value; }
    public Either<L, B> l<L>() => new Either<L, B>(value);
  }
}
