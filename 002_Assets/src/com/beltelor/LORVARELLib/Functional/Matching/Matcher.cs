using System;

namespace com.beltelor.LORVARELLib.Functional.Matching {
  /// <summary>
  /// Matching on the runtime type: x.match().returning&lt;R&gt;().when&lt;T&gt;(t =&gt; ...).get()
  /// gives the result of the first case whose type fits; get() throws when none fits.
  /// </summary>
  public struct Matcher<A> {
    readonly A value;
    public Matcher(A value) { this.value = value; }
    public ReturningMatcher<A, R> returning<R>() => new ReturningMatcher<A, R>(value, Option<R>.None);
  }

  public struct ReturningMatcher<A, R> {
    readonly A value;
    readonly Option<R> result;

    public ReturningMatcher(A value, Option<R> result) {
      this.value = value;
      this.result = result;
    }

    public ReturningMatcher<A, R> when<T>(Fn<T, R> onMatch) where T : A =>
      result.isEmpty && value is T t ? new ReturningMatcher<A, R>(value, F.some(onMatch(t))) : this;

    public R get() =>
      result.isSome ? result.get : throw new ArgumentException($"{value} matched no case");
  }

  public static class MatcherExts {
    public static Matcher<A> match<A>(this A value) => new Matcher<A>(value);
  }
}
