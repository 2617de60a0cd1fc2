/*
 * Fires the code events and then the UnityEvent when a collider whose layer is in layerMask enters
 * the trigger, with the same enabled, nothing-assigned and onlyOnce checks.
 */
using AdvancedInspector;
using Code.events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Assets.Code.Utils {

public class UnityEventOnTriggerLayer : MonoBehaviour {
  [SerializeField] bool onlyOnce = true;
  
	[SerializeField] LayerMask layerMask;
  [SerializeField, CreateDerived] CodeEvent[] codeEvents;
  [SerializeField, FormerlySerializedAs("onTrigger")] UnityEvent unityEvent;

  private bool triggered;
	
  internal void OnTriggerEnter2D(Collider2D collision) {
		if (!enabled) return;
		if (unityEvent == null && !codeEvents.isSet()) return;
		if (onlyOnce && triggered) return;
		var layer = collision.gameObject.layer;
    // Tests the layer's bit in the mask; for example, layer 8 gives 256, so only a mask with bit 8
    // set passes.
    if ((1 << layer & layerMask) == 0) return;
		triggered = true;
		codeEvents.invoke();
    unityEvent?.Invoke();
	}
}
}
