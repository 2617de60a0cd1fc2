/*
 * Moves a physics body that enters this trigger. The entering collider must be on the Body layer
 * and have an attached Rigidbody2D; that rigidbody's object is then placed at target's position,
 * and its velocities may also be overwritten.
 */
using com.beltelor.ObroVia.unity_serialization;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Cars {
  class CarTeleport : MonoBehaviour, IMB_OnTriggerEnter2D {
    [SerializeField]
    private Transform target;
    [SerializeField]
    private UnityOptionVector2 setVelocityTo;
    public void OnTriggerEnter2D(Collider2D collision) {
      if (collision.gameObject.layer == (int)SRLayers.Body) {
        var body = collision.attachedRigidbody;
        if (!body)
          return;
        // The rigidbody's object is moved rather than the collider's own object, so a body with
        // child colliders moves as one piece.
        var obj = body.gameObject;
        obj.transform.position = target.position;
        // The velocity is set only for each value setVelocityTo.value yields; with none, all
        // velocities are left unchanged.
        foreach (var v in setVelocityTo.value) {
          var rbs = obj.GetComponentsInChildren<Rigidbody2D>();
          foreach (var rb in rbs) {
            rb.velocity = v;
          }
        }
      }
    }
  }
}
