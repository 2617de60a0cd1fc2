/*
 * Holds either a value or an exception. The exception field alone decides success, and the
 * accessors convert the result to an Option, an Either or a fold.
 */
using System;

namespace com.beltelor.LORVARELLib.Functional {
  public struct Try<A> {
    readonly A _value;
    readonly Exception _exception;

    public Try(A value) {
      _value = value;
      _exception = null;
    }

    public Try(Exception exception) {
      _value = default;
      _exception = exception;
    }

    /// <summary>
    /// Success means no exception is stored, so default(Try&lt;A&gt;) reads as a success holding
    /// default(A).
    /// </summary>
    public bool isSuccess => _exception == null;
    public Option<A> toOption => isSuccess ? new Option<A>(_value) : Option<A>.None;
    public Option<Exception> exception => isSuccess ? Option<Exception>.None : new Option<Exception>(_exception);
    public Either<Exception, A> toEither =>
      isSuccess ? new Either<Exception, A>(_value) : new Either<Exception, A>(_exception);

    /// <summary>
    /// Only one of the two callbacks runs.
    /// </summary>
    public B fold<B>(Fn<A, B> onValue, Fn<Exception, B> onException) =>
      isSuccess ? onValue(_value) : onException(_exception);

    public void voidFold(Act<A> onValue, Act<Exception> onException) {
      if (isSuccess) onValue(_value); else onException(_exception);
    }

    public override string ToString() => isSuccess ? $"Success({_value})" : $"Error({_exception})";
  }
}
