using UnityEngine;

namespace com.beltelor.LORVARELLib.Concurrent {
  /// <summary>A real-time wait that one coroutine can yield again and again; each yield waits anew.</summary>
  public class WaitForSecondsRealtimeReusable : WaitForSecondsRealtime {
    public WaitForSecondsRealtimeReusable(float time) : base(time) { }
  }
}
