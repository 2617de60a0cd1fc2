using System.Collections;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Data;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Concurrent {
  /// <summary>
  /// Iterated in a coroutine, one step a frame: how far the duration has passed, from above 0 to
  /// exactly 1 at the end.
  /// </summary>
  public class CoroutineInterval : IEnumerable<Percentage> {
    readonly Duration duration;

    public CoroutineInterval(Duration duration) { this.duration = duration; }

    public IEnumerator<Percentage> GetEnumerator() {
      var start = Time.time;
      while (Time.time - start < duration.seconds)
        yield return new Percentage((Time.time - start) / duration.seconds);
      yield return new Percentage(1);
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
