/*
 * Layer-filtered collision event with a countdown. Each matching collision decrements counter, and
 * the events fire once, on the collision that brings counter to zero. No later collision fires
 * them again.
 */
using Code.events;
using com.beltelor.LORVARELLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;
using AdvancedInspector;

namespace Assets.Code.Triggers {
  public class UnityEventOnCollisionLayerWithCounter : MonoBehaviour, IMB_OnCollisionEnter2D {
    [UnityEngine.SerializeField] LayerMask layerMask;
    [UnityEngine.SerializeField] int counter = 1;
    [SerializeField, CreateDerived] CodeEvent[] codeEvents;
    [SerializeField, FormerlySerializedAs("onCollision")] UnityEvent unityEvent;
    bool triggered;
    public void OnCollisionEnter2D(Collision2D collision) {
      if (!enabled) return;
      if (unityEvent == null && !codeEvents.isSet()) return;
      if (triggered) return;
      int collisionLayer = collision.gameObject.layer;
      if ((1 << collisionLayer & this.layerMask) == 0) return;
      // E.g. counter 3 fires on the third matching collision. A starting value of 0 or less goes
      // negative and never reaches zero, so it never fires.
      if (--this.counter == 0) {
        triggered = true;
        codeEvents.invoke();
        unityEvent?.Invoke();
      }
    }
  } 
}
