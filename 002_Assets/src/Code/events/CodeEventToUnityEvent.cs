/*
 * Forwards the event to a UnityEvent set up in the inspector; a null field is skipped.
 */
using AdvancedInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Code.events {
  public sealed class CodeEventToUnityEvent : CodeEvent {
    [SerializeField] private UnityEvent unityEvent;

    public override void onEvent() {
      unityEvent?.Invoke();
    }
  }
}
