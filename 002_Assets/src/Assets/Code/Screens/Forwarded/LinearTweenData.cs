using System;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.Forwarded {
  /// <summary>Counts target evenly from its value to `to` over duration, then calls onDone.</summary>
  public struct LinearTweenData {
    public readonly IRxRef<int> target;
    public readonly int to;
    public readonly Duration duration;
    public readonly Action onDone;

    public LinearTweenData(IRxRef<int> target, int to, Duration duration, Action onDone) {
      this.target = target;
      this.to = to;
      this.duration = duration;
      this.onDone = onDone;
    }
  }

  /// <summary>Runs each tween as it is added, a step a frame.</summary>
  public class LinearTweens {
    public void Add(LinearTweenData t) {
      var from = t.target.value;
      var elapsed = 0f;
      ASync.EveryFrame(null, () => {
        elapsed += Time.deltaTime;
        var done = elapsed >= t.duration.seconds;
        t.target.value = done ? t.to : Mathf.RoundToInt(Mathf.Lerp(from, t.to, elapsed / t.duration.seconds));
        if (done) t.onDone();
        return !done;
      });
    }
  }
}
