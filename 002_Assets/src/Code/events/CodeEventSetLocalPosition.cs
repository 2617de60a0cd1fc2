/*
 * Moves a target transform to a fixed position relative to its parent when the event fires.
 */
using AdvancedInspector;
using UnityEngine;

namespace Code.events {
  public class CodeEventSetLocalPosition : CodeEvent {
    [SerializeField] private Transform target;
    [SerializeField] private Vector3 localPosition;

    public override void onEvent() {
      target.localPosition = localPosition;
    }
  }
}
