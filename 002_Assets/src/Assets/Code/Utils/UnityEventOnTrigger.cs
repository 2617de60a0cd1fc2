/*
 * Fires the code events and then the UnityEvent when a collider on the Body layer enters the
 * trigger. It skips this when the component is disabled or has nothing assigned.
 */
using AdvancedInspector;
using Code.events;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Assets.Code.Utils {

public class UnityEventOnTrigger : MonoBehaviour, IMB_OnTriggerEnter2D {
  [SerializeField] bool onlyOnce = true;
  
  [SerializeField, CreateDerived] CodeEvent[] codeEvents;
  [SerializeField, FormerlySerializedAs("onTrigger")] UnityEvent unityEvent;

  private bool triggered;
	
  public void OnTriggerEnter2D(Collider2D collision) {
    if (!enabled) return;
    if (unityEvent == null && !codeEvents.isSet()) return;
    // With onlyOnce set, the flag is raised only by a Body-layer entry, so entries from other
    // layers never use up the single firing.
    if (onlyOnce && triggered) return;
    if (collision.gameObject.layer == SRLayers.Body) {
      triggered = true;
      codeEvents.invoke();
      unityEvent?.Invoke();
		}
	}
}
}
