using System;

namespace com.beltelor.LORVARELLib.Concurrent {
  public static class AdsFutureExts {
    /// <summary>A future that can't fail succeeds when it completes.</summary>
    public static Future<A> onSuccess<A>(this Future<A> future, Act<A> action) => future.onComplete(action);
  }
}
