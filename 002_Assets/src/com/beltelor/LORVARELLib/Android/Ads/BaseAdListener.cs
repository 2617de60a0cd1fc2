using System;
using com.beltelor.LORVARELLib.Concurrent;

namespace com.beltelor.LORVARELLib.Android.Ads {
  /// <summary>
  /// A Java ad listener. Java calls it on its own thread; the events are raised on the main thread,
  /// read when raised, so handlers added later are seen.
  /// </summary>
  public abstract class BaseAdListener : JavaProxy {
    protected BaseAdListener(string javaInterface) : base(javaInterface) { }

    protected void invoke(Fn<Action> evt) => BaseAdListenerOps.invoke(evt);
    protected void invoke<A>(Fn<Act<A>> evt, A a) => ASync.OnMainThread(() => evt()?.Invoke(a));
    protected void invoke<A, B>(Fn<Act<A, B>> evt, A a, B b) => ASync.OnMainThread(() => evt()?.Invoke(a, b));
  }

  public static class BaseAdListenerOps {
    public static void invoke(Fn<Action> evt) => ASync.OnMainThread(() => evt()?.Invoke());
  }
}
