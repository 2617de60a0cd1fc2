/*
 * Fires the code events and then the UnityEvent when a collider with the chosen tag enters,
 * skipping when disabled, when nothing is assigned, or after the first match with onlyOnce.
 */
using AdvancedInspector;
using Code.events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Assets.Code.Utils {

[AdvancedInspector(true)]
public class UnityEventOnTriggerTag : MonoBehaviour {
  [SerializeField] bool onlyOnce = true;
  
  [TextField(TextFieldType.Tag), SerializeField] string tag;
  [SerializeField, CreateDerived] CodeEvent[] codeEvents;
  [SerializeField, FormerlySerializedAs("onTrigger")] UnityEvent unityEvent;

  private bool triggered;
	
  internal void OnTriggerEnter2D(Collider2D collision) {
		if (!enabled) return;
		if (unityEvent == null && !codeEvents.isSet()) return;
		if (onlyOnce && triggered) return;
		// Only the entering collider's own GameObject tag is compared.
		if (!collision.CompareTag(tag)) return;
		triggered = true;
		codeEvents.invoke();
    unityEvent?.Invoke();
	}
}
}
