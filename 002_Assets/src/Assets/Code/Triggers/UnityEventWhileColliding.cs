/*
 * Turns physics contact with layerMask into start, while and end events, bridging short gaps.
 * Contact counts as ongoing until more than durationInFrames FixedUpdate steps pass without
 * touching. Each step counted as colliding fires the while events, preceded by the start events
 * when the previous step was not colliding. The first step counted as not colliding fires the end
 * events.
 */
using Code.events;
using com.beltelor.LORVARELLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;
using AdvancedInspector;

namespace Assets.Code.Triggers {
  [RequireComponent(typeof(Rigidbody2D))]
  public class UnityEventWhileColliding : MonoBehaviour, IMB_Awake, IMB_FixedUpdate {
    [UnityEngine.SerializeField] LayerMask layerMask;
    [UnityEngine.SerializeField, AdvancedInspector.Help(HelpType.Info, "Number of FixedUpdate frames not colliding until collision stops.")] int durationInFrames;
    [SerializeField, CreateDerived] private CodeEvent[] startCollidingCodeEvents;
    [SerializeField, CreateDerived] private CodeEvent[] whileCollidingCodeEvents;
    [SerializeField, CreateDerived] private CodeEvent[] endCollidingCodeEvents;
    [UnityEngine.SerializeField, FormerlySerializedAs("startColliding")] UnityEvent startCollidingUnityEvent;
    [UnityEngine.SerializeField, FormerlySerializedAs("whileColliding")] UnityEvent whileCollidingUnityEvent;
    [UnityEngine.SerializeField, FormerlySerializedAs("endColliding")] UnityEvent endCollidingUnityEvent;
    Rigidbody2D rigidbody2D;
    bool prevColliding;
    int framesNotColliding;

    public void Awake() {
      rigidbody2D = GetComponent<Rigidbody2D>();
      // Starting past the grace window means a first step without contact counts as not colliding,
      // so no start or end events fire before any contact.
      framesNotColliding = durationInFrames + 1;
    }

    public void FixedUpdate() {
      var freshlyColliding = rigidbody2D.IsTouchingLayers(layerMask);

      if (freshlyColliding) framesNotColliding = 0; else framesNotColliding++;
      // E.g. with durationInFrames 2, the first two steps after contact ends still count as
      // colliding, and the third fires the end events.
      var colliding = freshlyColliding || framesNotColliding <= durationInFrames;

      if (colliding) {
        if (!prevColliding) {
          startCollidingCodeEvents.invoke();
          startCollidingUnityEvent?.Invoke();
        }

        whileCollidingCodeEvents.invoke();
        whileCollidingUnityEvent?.Invoke();
      } 
      else {
        if (prevColliding) {
          endCollidingCodeEvents.invoke();
          endCollidingUnityEvent?.Invoke();
        }
      }

      prevColliding = colliding;
    }
  } 
}
