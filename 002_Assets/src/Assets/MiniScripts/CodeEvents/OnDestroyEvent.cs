/*
 * Runs its nested code events from OnDestroy, skipping them when the array is null. Firing it as a
 * normal event does nothing.
 */
using Code.events;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace Assets.MiniScripts.CodeEvents {
  class OnDestroyEvent : CodeEvent, IMB_OnDestroy {
    [SerializeField, AdvancedInspector.CreateDerived] private CodeEvent[] codeEvents = null;

    public void OnDestroy() {
      if (codeEvents == null) return;
      codeEvents.invoke();
    }

    public override void onEvent() {
    }
  }
}
