/*
 * Represents an optional value as a flag plus a field, with default(Option) equal to None.
 * Accessors and combinators check isSome before touching the value. The operators let an Option
 * act as a condition and combine with ||, and the separate None struct converts to any Option.
 */
using System;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Functional {
  /// <summary>
  /// A value that may be absent. default(Option&lt;A&gt;) is None.
  /// </summary>
  public struct Option<A> : IEquatable<Option<A>> {
    public static readonly Option<A> None = new Option<A>();

    public readonly bool isSome;
    readonly A _value;

    public Option(A value) {
      _value = value;
      isSome = true;
    }

    public bool isDefined => isSome;
    public bool isEmpty => !isSome;
    public Option<A> none => None;

    /// <summary>
    /// Throws InvalidOperationException on None; check isSome, or use getOrElse or fold, when the
    /// value may be absent.
    /// </summary>
    public A get { get {
      if (!isSome) throw new InvalidOperationException($"#get on {this}");
      return _value;
    } }

    public A getOrNull() => isSome ? _value : default;
    public A getOrElse(A orElse) => isSome ? _value : orElse;
    public A getOrElse(Fn<A> orElse) => isSome ? _value : orElse();

    public Option<B> map<B>(Fn<A, B> f) => isSome ? new Option<B>(f(_value)) : Option<B>.None;
    public Option<B> flatMap<B>(Fn<A, Option<B>> f) => isSome ? f(_value) : Option<B>.None;
    /// <summary>
    /// Keeps the Option only when it is present and the predicate holds; f is not called on None.
    /// </summary>
    public Option<A> filter(Fn<A, bool> f) => isSome && f(_value) ? this : None;
    public bool exists(Fn<A, bool> f) => isSome && f(_value);
    public bool exists(A a) => isSome && EqualityComparer<A>.Default.Equals(_value, a);

    public B fold<B>(B ifNone, Fn<A, B> ifSome) => isSome ? ifSome(_value) : ifNone;
    public B fold<B>(Fn<B> ifNone, Fn<A, B> ifSome) => isSome ? ifSome(_value) : ifNone();
    public B fold<B>(B ifNone, B ifSome) => isSome ? ifSome : ifNone;
    public void voidFold(Action ifNone, Act<A> ifSome) {
      if (isSome) ifSome(_value); else ifNone();
    }

    public Either<L, A> toRight<L>(L left) =>
      isSome ? new Either<L, A>(_value) : new Either<L, A>(left);

    public IEnumerable<A> asEnum() {
      if (isSome) yield return _value;
    }

    /// <summary>
    /// Lets foreach run its body once for Some and not at all for None.
    /// </summary>
    public IEnumerator<A> GetEnumerator() => asEnum().GetEnumerator();

    /// <summary>
    /// Picks the first Some; with the true and false operators this makes a || b work, returning a
    /// without evaluating b when a is Some.
    /// </summary>
    public static Option<A> operator |(Option<A> a, Option<A> b) => a.isSome ? a : b;
    public static bool operator true(Option<A> o) => o.isSome;
    public static bool operator false(Option<A> o) => !o.isSome;
    public static bool operator ==(Option<A> a, Option<A> b) => a.Equals(b);
    public static bool operator !=(Option<A> a, Option<A> b) => !a.Equals(b);
    public static implicit operator Option<A>(None _) => None;

    /// <summary>
    /// Two Nones are equal whatever is stored in the field; Some values are compared with the
    /// default equality comparer.
    /// </summary>
    public bool Equals(Option<A> other) =>
      isSome == other.isSome && (!isSome || EqualityComparer<A>.Default.Equals(_value, other._value));
    public override bool Equals(object obj) => obj is Option<A> o && Equals(o);
    public override int GetHashCode() => isSome ? EqualityComparer<A>.Default.GetHashCode(_value) : 0;
    public override string ToString() => isSome ? $"Some({_value})" : "None";
  }

  public static class Option {
    public static A getOrElse<A>(Option<A> opt, A orElse) => opt.getOrElse(orElse);
  }

  /// <summary>An absent value of any type: converts implicitly to every Option.</summary>
  public struct None {
    /// <summary>
    /// Lets None._ be passed where any Option&lt;A&gt; is expected, through the implicit
    /// conversion.
    /// </summary>
    public static readonly None _ = new None();
  }
}
