/*
 * Extension operators on observables. subscribe wraps a lambda in an Observer; map, filter,
 * collect and the joins each build a fresh Subject, subscribe it to their sources once when
 * called, and push what the step decides, so a value flows from source to step to subject to
 * observers. The source subscriptions are not returned with the subject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Reactive {
  public static class ObservableOps {
    public static ISubscription subscribe<A>(this IObservable<A> obs, Act<A> onValue) =>
      obs.subscribe(new Observer<A>(onValue));

    /// <summary>Unsubscribes after the first value.</summary>
    public static ISubscription subscribeForOneEvent<A>(this IObservable<A> obs, Act<A> onValue) {
      ISubscription sub = null;
      var done = false;
      sub = obs.subscribe(a => {
        if (done) return;
        done = true;
        sub?.unsubscribe();
        onValue(a);
      });
      // A source that pushes during subscribe, as RxRef does, runs the callback before sub is
      // assigned, so the unsubscribe inside it finds null; done tells this line to unsubscribe
      // instead.
      if (done) sub.unsubscribe();
      return sub;
    }

    static IObservable<B> derive<A, B>(IObservable<A> src, Act<A, Subject<B>> onValue) {
      var subject = new Subject<B>();
      src.subscribe(a => onValue(a, subject));
      return subject;
    }

    public static IObservable<B> map<A, B>(this IObservable<A> obs, Fn<A, B> mapper) =>
      derive<A, B>(obs, (a, s) => s.push(mapper(a)));

    public static IObservable<A> filter<A>(this IObservable<A> obs, Fn<A, bool> predicate) =>
      derive<A, A>(obs, (a, s) => { if (predicate(a)) s.push(a); });

    public static IObservable<B> collect<A, B>(this IObservable<A> obs, Fn<A, Option<B>> collector) =>
      derive<A, B>(obs, (a, s) => { foreach (var b in collector(a)) s.push(b); });

    public static IObservable<A> join<A>(this IObservable<A> obs, IObservable<A> other) =>
      joinAll(obs, new[] { other });

    public static IObservable<A> joinAll<A>(IObservable<A> obs, IEnumerable<IObservable<A>> others) =>
      new[] { obs }.Concat(others).joinAll();

    public static IObservable<A> joinAll<A>(this IEnumerable<IObservable<A>> observables) {
      var subject = new Subject<A>();
      // Values from every source go into the one subject in the order they arrive, with no marker
      // of which source sent them.
      foreach (var o in observables) o.subscribe(subject.push);
      return subject;
    }
  }
}
