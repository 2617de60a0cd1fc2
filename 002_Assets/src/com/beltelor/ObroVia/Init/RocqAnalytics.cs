/*
 * Supplies one shared analytics instance whose initialize call does no setup and only logs a debug
 * message.
 */
using com.beltelor.LORVARELLib.Logger;

namespace com.beltelor.ObroVia.Init {
  public static class RocqAnalytics {
    /// <summary>
    /// Readonly, so every caller gets this same no-op object.
    /// </summary>
    public static readonly IRocqAnalytics instance = new RocqAnalyticsNoOp();
  }

  public class RocqAnalyticsNoOp : IRocqAnalytics {
    public void initialize() {
      if (Log.isDebug) Log.rdebug("Not initializing Rocq, not enabled or not building for Android.");
    }
  }
}
