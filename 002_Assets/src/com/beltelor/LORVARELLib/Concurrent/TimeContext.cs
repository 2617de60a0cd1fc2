using System;
using com.beltelor.LORVARELLib.Data;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Concurrent {
  /// <summary>A clock and a way to run code after a delay on it.</summary>
  public interface ITimeContext {
    Duration passedSinceStartup { get; }
    void after(Duration duration, Action act, string name = null);
  }

  public static class TimeContext {
    /// <summary>Real time of the player loop.</summary>
    public static readonly ITimeContext DEFAULT = new Realtime();

    public static ITimeContext orDefault(ITimeContext context) => context ?? DEFAULT;

    class Realtime : ITimeContext {
      public Duration passedSinceStartup => Duration.fromSeconds(Time.realtimeSinceStartup);

      public void after(Duration duration, Action act, string name = null) =>
        ASync.WithDelay(duration.seconds, act, timeScale: TimeScale.Realtime);
    }
  }
}
