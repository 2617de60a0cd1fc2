using System;

namespace com.beltelor.LORVARELLib.Reactive {
  public static class AdsRxValExts {
    /// <summary>The values of the observable made from the current value; a new value switches to its own.</summary>
    public static IObservable<B> flatMap<A, B>(this IRxVal<A> rx, Fn<A, IObservable<B>> f) {
      var subject = new Subject<B>();
      ISubscription inner = null;
      rx.subscribe(a => {
        inner?.unsubscribe();
        inner = f(a).subscribe(subject.push);
      });
      return subject;
    }
  }
}
