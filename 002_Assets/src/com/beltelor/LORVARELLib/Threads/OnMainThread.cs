using System;
using com.beltelor.LORVARELLib.Concurrent;

namespace com.beltelor.LORVARELLib.Threads {
  public static class OnMainThread {
    /// <summary>Runs at once on the main thread, else on the main thread's next frame.</summary>
    public static void run(Action action) => ASync.OnMainThread(action);
  }
}
