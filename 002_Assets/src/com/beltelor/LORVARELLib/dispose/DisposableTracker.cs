/*
 * Gathers undo actions from disposables and subscriptions; Dispose runs them in the order they
 * were tracked, then clears the list, so a second Dispose does nothing until more is tracked.
 */
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELLib.dispose {
  /// <summary>Collects what must be undone together, and undoes it on Dispose.</summary>
  public class DisposableTracker : IDisposable {
    readonly List<Action> disposers = new List<Action>();

    public void track(IDisposable disposable) => disposers.Add(disposable.Dispose);
    public void track(ISubscription subscription) => disposers.Add(() => subscription.unsubscribe());

    public void Dispose() {
      foreach (var d in disposers) d();
      disposers.Clear();
    }
  }
}
