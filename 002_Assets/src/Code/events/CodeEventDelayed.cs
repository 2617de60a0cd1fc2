/*
 * Runs its nested events after a delay in scaled or unscaled time. With runOnSelf the delay is
 * tied to this component; otherwise no owner object is passed. An empty or null list schedules
 * nothing.
 */
using AdvancedInspector;
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

namespace Code.events {
  public sealed class CodeEventDelayed : CodeEvent {
    [SerializeField, CreateDerived] private CodeEvent[] codeEvents;
    [SerializeField] private float delaySeconds;
    [SerializeField] private TimeScale timeScale = TimeScale.Scaled;
    [SerializeField, Help(HelpType.Info, "If not set, executes events after delay even if this object gets destroyed in the meantime.")]
    private bool runOnSelf = true;

    public override void onEvent() {
      if (codeEvents.isSet()) ASync.WithDelay(delaySeconds, invokeEvents, runOnSelf ? this : null, timeScale);
    }

    private void invokeEvents() => codeEvents.invoke();
  }

}
