/*
 * Counts the Body-layer colliders inside the trigger. The enter events fire when that count goes
 * from zero to one, and the exit events fire when it returns to zero. Each side is skipped when
 * the component is disabled or that side has nothing assigned. With onlyOnce, each side handles
 * only its first Body-layer entry or exit.
 */
using AdvancedInspector;
using Code.events;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Assets.Code.Utils {

public class UnityEventOnTriggerEnterExit : 
    MonoBehaviour, IMB_OnTriggerEnter2D, IMB_OnTriggerExit2D {
  [SerializeField] bool onlyOnce = true;
  
  [SerializeField, CreateDerived] CodeEvent[] onEnterCodeEvent, onExitCodeEvent;
  [SerializeField, FormerlySerializedAs("onEnter")] UnityEvent onEnterUnityEvent;
  [SerializeField, FormerlySerializedAs("onExit")] UnityEvent onExitUnityEvent;
  /// <summary>
  /// For example, two Body colliders entering give 1 then 2, so enter fires once; leaving gives 1
  /// then 0, so exit fires only after both are gone.
  /// </summary>
  private int collidersInside;
  
  bool triggeredEnter, triggeredExit;
  
  public void OnTriggerEnter2D(Collider2D collision) {
		if (!enabled) return;
		if (onEnterUnityEvent == null && !onEnterCodeEvent.isSet()) return;
		if (onlyOnce && triggeredEnter) return;
    
    if (collision.gameObject.layer == SRLayers.Body) {
      collidersInside++;
    triggeredEnter = true;
    if (collidersInside == 1) {
        onEnterCodeEvent.invoke();
        onEnterUnityEvent?.Invoke();
      }
    }
  }

  public void OnTriggerExit2D(Collider2D collision) {
		if (!enabled) return;
		if (onExitUnityEvent == null && !onExitCodeEvent.isSet()) return;
		if (onlyOnce && triggeredExit) return;
    
    if (collision.gameObject.layer == SRLayers.Body) {
      collidersInside--;
      triggeredExit = true;
      if (collidersInside == 0) {
        onExitCodeEvent.invoke();
        onExitUnityEvent?.Invoke();
      }
    }
  }
}
}
