/*
 * Fires its code events and UnityEvent when an object on a layer in layerMask collides with this
 * one. With onlyOnce set, only the first matching collision fires. Nothing happens while neither
 * kind of event is set.
 */
using Code.events;
using com.beltelor.LORVARELLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;
using AdvancedInspector;

namespace Assets.Code.Triggers {
  public class UnityEventOnCollisionLayer : MonoBehaviour, IMB_OnCollisionEnter2D {
    [UnityEngine.SerializeField] bool onlyOnce = true;
    [UnityEngine.SerializeField] LayerMask layerMask;
    [SerializeField, CreateDerived] CodeEvent[] codeEvent;
    [SerializeField, FormerlySerializedAs("onCollision")] UnityEvent unityEvent;
    bool triggered;
    public void OnCollisionEnter2D(Collision2D collision) {
      if (!enabled) return;
      if (unityEvent == null && !codeEvent.isSet()) return;
      if (onlyOnce && triggered) return;
      var collisionLayer = collision.gameObject.layer;
      // Bit test on the layer; e.g. layer 8 gives 1 << 8 = 256, and that bit must be set in
      // layerMask.
      if ((1 << collisionLayer & this.layerMask) == 0) return;
      triggered = true;
      codeEvent.invoke();
      unityEvent?.Invoke();
    }
  } 
}
