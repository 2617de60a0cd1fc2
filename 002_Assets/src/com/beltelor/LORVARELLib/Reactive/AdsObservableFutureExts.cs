using com.beltelor.LORVARELLib.Concurrent;

namespace com.beltelor.LORVARELLib.Reactive {
  public static class AdsObservableFutureExts {
    /// <summary>A future of the observable's next value.</summary>
    public static Future<A> toFuture<A>(this IObservable<A> obs) =>
      Future<A>.async(p => obs.subscribeForOneEvent(a => p.tryComplete(a)));
  }
}
