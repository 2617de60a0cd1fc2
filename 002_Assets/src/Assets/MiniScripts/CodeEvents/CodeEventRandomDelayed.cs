/*
 * When fired, draws a random delay in seconds between delaySecondsFrom and delaySecondsTo. It then
 * uses ASync.WithDelay to invoke the nested code events on the chosen time scale. Nothing is
 * scheduled when codeEvents.isSet() is false.
 */
using System;
using AdvancedInspector;
using Code.events;
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;
using static com.beltelor.LORVARELLib.Concurrent.ASync;

namespace Assets.MiniScripts.CodeEvents {
  /// <summary>
  /// Delay the execution of event sequence.
  /// </summary>
  public sealed class CodeEventRandomDelayed : CodeEvent {
    [SerializeField, CreateDerived] private CodeEvent[] codeEvents;
    [SerializeField] TimeScale timeScale = TimeScale.NORMAL;
    [SerializeField, Help(HelpType.INFO, "If not set, executes events after delay even if this object gets destroyed in the meantime.")]
    bool runOnSelf = true;
    [SerializeField]
    float delaySecondsFrom;
    [SerializeField]
    float delaySecondsTo;

    public override void onEvent() {
      if (codeEvents.isSet()) {
        // Unity's float Random.Range includes both ends, so bounds of 2 and 2 always give a
        // 2-second delay.
        var delaySeconds = UnityEngine.Random.Range(delaySecondsFrom, delaySecondsTo);
        WithDelay(delaySeconds, () => codeEvents.invoke(), runOnSelf ? this : null, timeScale);
      }
    }
  }
}
