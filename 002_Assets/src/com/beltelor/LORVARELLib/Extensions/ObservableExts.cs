using System;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Extensions {
  using Reactive;

  public static class ObservableExts {
    /// <summary>Unsubscribes once the owner is destroyed, at its next value.</summary>
    public static ISubscription subscribeWhileAlive<A>(this IObservable<A> obs, UnityEngine.Object owner, Act<A> onValue) {
      ISubscription sub = null;
      sub = obs.subscribe(a => {
        if (owner) onValue(a);
        else sub?.unsubscribe();
      });
      return sub;
    }

    /// <summary>Pairs each value of either stream with the latest of the other, once both have one.</summary>
    public static IObservable<Tpl<A, B>> zip<A, B>(this IObservable<A> oa, IObservable<B> ob) {
      var subject = new Subject<Tpl<A, B>>();
      var lastA = Option<A>.None;
      var lastB = Option<B>.None;
      Action push = () => { if (lastA.isSome && lastB.isSome) subject.push(F.t(lastA.get, lastB.get)); };
      oa.subscribe(a => { lastA = F.some(a); push(); });
      ob.subscribe(b => { lastB = F.some(b); push(); });
      return subject;
    }

    public static IObservable<Tpl<A, B, C>> zip<A, B, C>(this IObservable<A> oa, IObservable<B> ob, IObservable<C> oc) =>
      oa.zip(ob).zip(oc).map(t => F.t(t._1._1, t._1._2, t._2));

    public static IRxVal<Tpl<A, B>> zip<A, B>(this IRxVal<A> ra, IRxVal<B> rb) =>
      ((IObservable<A>) ra).zip(rb).toRxVal(F.t(ra.value, rb.value));

    public static IRxVal<Tpl<A, B, C>> zip<A, B, C>(this IRxVal<A> ra, IRxVal<B> rb, IRxVal<C> rc) =>
      ra.zip(rb).zip(rc).map(t => F.t(t._1._1, t._1._2, t._2));

    /// <summary>The latest value, initial until the stream gives one.</summary>
    public static IRxVal<A> toRxVal<A>(this IObservable<A> obs, A initial) {
      var rx = new RxRef<A>(initial);
      obs.subscribe(a => rx.value = a);
      return rx;
    }

    /// <summary>Lets a value through only when the duration has passed since the last one let through.</summary>
    public static IObservable<A> onceEvery<A>(this IObservable<A> obs, Duration duration) {
      var subject = new Subject<A>();
      var last = float.NegativeInfinity;
      obs.subscribe(a => {
        if (Time.realtimeSinceStartup - last < duration.seconds) return;
        last = Time.realtimeSinceStartup;
        subject.push(a);
      });
      return subject;
    }
  }
}
