/*
 * Single-assignment futures and the promises that complete them. A Future holds an Option and a
 * list of callbacks; its Promise is the only way to complete it, the first completion wins and
 * later ones are refused. The static Future class builds futures from delays, coroutines, options
 * and lazy values, and merges many Either futures into one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELLib.Concurrent {
  /// <summary>
  /// A value that arrives later, once. Callbacks added after it arrived run at once.
  /// </summary>
  public class Future<A> {
    Option<A> _value;
    List<Act<A>> listeners = new List<Act<A>>();

    Future() { }

    /// <summary>
    /// listeners stays null because a completed future never adds to it; onComplete runs actions at
    /// once instead.
    /// </summary>
    public static Future<A> successful(A value) => new Future<A> { _value = new Option<A>(value), listeners = null };
    /// <summary>A future that never completes.</summary>
    public static Future<A> unfulfilled => new Future<A>();

    /// <summary>
    /// Future's constructor is private, so the promise handed out here is the only handle that can
    /// complete the returned future.
    /// </summary>
    public static Future<A> async(out Promise<A> promise) {
      var f = new Future<A>();
      promise = new Promise<A>(f);
      return f;
    }

    public static Future<A> async(Act<Promise<A>> body) {
      var f = async(out var p);
      body(p);
      return f;
    }

    /// <summary>
    /// The body also gets the future, for instance to register callbacks on it before completing
    /// the promise.
    /// </summary>
    public static Future<A> async(Act<Promise<A>, Future<A>> body) {
      var f = async(out var p);
      body(p, f);
      return f;
    }

    public Option<A> value => _value;
    public bool isCompleted => _value.isSome;

    /// <summary>
    /// The value is set and the list detached before any listener runs, so a listener that calls
    /// onComplete or tryComplete sees a completed future; listeners run once each, in the order
    /// they were added.
    /// </summary>
    internal bool tryComplete(A value) {
      if (_value.isSome) return false;
      _value = new Option<A>(value);
      var ls = listeners;
      listeners = null;
      foreach (var l in ls) l(value);
      return true;
    }

    /// <summary>
    /// Returns this so calls chain; an action added during or after completion runs at once.
    /// </summary>
    public Future<A> onComplete(Act<A> action) {
      if (_value.isSome) action(_value.get);
      else listeners.Add(action);
      return this;
    }

    public Future<B> map<B>(Fn<A, B> mapper) =>
      Future<B>.async(p => onComplete(a => p.complete(mapper(a))));

    /// <summary>
    /// The returned future completes when the future given by mapper completes, with its value.
    /// </summary>
    public Future<B> flatMap<B>(Fn<A, Future<B>> mapper) =>
      Future<B>.async(p => onComplete(a => mapper(a).onComplete(p.complete)));

    /// <summary>Completes only when the collector gives Some.</summary>
    public Future<B> collect<B>(Fn<A, Option<B>> collector) =>
      Future<B>.async(p => onComplete(a => { foreach (var b in collector(a)) p.complete(b); }));

    /// <summary>
    /// Completes only after both have completed; this one is waited for first, then other.
    /// </summary>
    public Future<Tpl<A, B>> zip<B>(Future<B> other) => zip(other, (a, b) => F.t(a, b));

    public Future<C> zip<B, C>(Future<B> other, Fn<A, B, C> mapper) =>
      flatMap(a => other.map(b => mapper(a, b)));

    /// <summary>Left(timeout) when the value has not arrived within the timeout.</summary>
    public Future<Either<Duration, A>> timeout(Duration timeout, ITimeContext timeContext = null) {
      // Whichever comes first, the value or the timer, completes p and the other's tryComplete
      // returns false; if this is already complete, the callback above has completed p and no
      // timer is started.
      var f = Future<Either<Duration, A>>.async(out var p);
      onComplete(a => p.tryComplete(new Either<Duration, A>(a)));
      if (!isCompleted) TimeContext.orDefault(timeContext).after(
        timeout, () => p.tryComplete(new Either<Duration, A>(timeout)), nameof(timeout)
      );
      return f;
    }

    public Future<Either<Duration, A>> withTimeout(Duration timeout) => this.timeout(timeout);

    /// <summary>
    /// Starts with the current Option and is set to Some once the value arrives.
    /// </summary>
    public IRxVal<Option<A>> toRxVal() {
      var rx = RxRef.a(_value);
      onComplete(a => rx.value = new Option<A>(a));
      return rx;
    }

    public override string ToString() => $"Future({(_value.isSome ? _value.get.ToString() : "<not completed>")})";
  }

  public static class Future {
    public static Future<A> successful<A>(A value) => Future<A>.successful(value);
    public static Future<A> unfulfilled<A>() => Future<A>.unfulfilled;
    public static Future<A> a<A>(Act<Promise<A>> body) => Future<A>.async(body);

    /// <summary>
    /// Counts on scaled game time, since WithDelay defaults to TimeScale.Unity.
    /// </summary>
    public static Future<A> delay<A>(Duration duration, A value) =>
      Future<A>.async(p => ASync.WithDelay(duration.seconds, () => p.complete(value)));

    public static Future<Unit> fromCoroutine(IEnumerator enumerator) =>
      Future<Unit>.async(p => ASync.StartCoroutine(run(enumerator, () => p.complete(F.unit))));

    /// <summary>
    /// Yielding the enumerator nests it, so onDone runs only after it has run to its end.
    /// </summary>
    static IEnumerator run(IEnumerator enumerator, Action onDone) {
      yield return enumerator;
      onDone();
    }

    /// <summary>
    /// The first Right of the futures; when every one is Left, all the lefts collected.
    /// </summary>
    public static Future<Either<C, R>> firstOfSuccessfulCollect<L, R, C>(
      IEnumerable<Future<Either<L, R>>> futures, Fn<IEnumerable<L>, C> collect
    ) {
      // Materialized so the futures are enumerated once; with none, the result completes at once
      // with collect over an empty array.
      var arr = futures.ToArray();
      return Future<Either<C, R>>.async(p => {
        var lefts = new L[arr.Length];
        var leftCount = 0;
        if (arr.Length == 0) p.complete(new Either<C, R>(collect(lefts)));
        for (var i = 0; i < arr.Length; i++) {
          var idx = i;
          arr[i].onComplete(e => e.voidFold(
            l => {
              // Each left is stored at its future's index, so collect sees them in input order,
              // not arrival order; once any right arrives, leftCount can't reach the length and
              // collect is never called.
              lefts[idx] = l;
              if (++leftCount == arr.Length) p.tryComplete(new Either<C, R>(collect(lefts)));
            },
            r => p.tryComplete(new Either<C, R>(r))
          ));
        }
      });
    }

    /// <summary>
    /// Runs action only for a Left and returns the same future.
    /// </summary>
    public static Future<Either<L, R>> onFailure<L, R>(this Future<Either<L, R>> future, Act<L> action) =>
      future.onComplete(e => { foreach (var l in e.leftValue) action(l); });

    public static Future<Either<L, R>> onSuccess<L, R>(this Future<Either<L, R>> future, Act<R> action) =>
      future.onComplete(e => { foreach (var r in e.rightValue) action(r); });

    /// <summary>The value, computed on the next frame unless something forces it first.</summary>
    public static Future<A> asFuture<A>(this LazyVal<A> lazy) =>
      lazy.initialized ? Future<A>.successful(lazy.get) : Future<A>.async(p => ASync.AfterXFrames(1, () => p.complete(lazy.get)));

    /// <summary>
    /// None gives a future that never completes.
    /// </summary>
    public static Future<A> toFuture<A>(this Option<A> opt) =>
      opt.fold(() => Future<A>.unfulfilled, Future<A>.successful);
  }

  public class Promise<A> {
    readonly Future<A> future;

    internal Promise(Future<A> future) { this.future = future; }

    /// <summary>
    /// Throws when the future is already completed; tryComplete below reports that with false
    /// instead.
    /// </summary>
    public void complete(A value) {
      if (!future.tryComplete(value))
        throw new InvalidOperationException($"Trying to complete {future} with {value}");
    }

    public bool tryComplete(A value) => future.tryComplete(value);
  }

  public static class PromiseExts {
    public static void completeError<A>(this Promise<Try<A>> p, Exception e) => p.complete(new Try<A>(e));
    public static bool tryCompleteError<A>(this Promise<Try<A>> p, Exception e) => p.tryComplete(new Try<A>(e));
  }
}
