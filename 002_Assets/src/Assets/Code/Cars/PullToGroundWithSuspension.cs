/*
 * Acts as a spring-damper suspension for a 2D rigidbody. Each physics step casts a ray from an
 * offset point along the body's local down axis. On a terrain hit, a force is applied at that
 * point from the compression and its change since the last step; a miss clears that history.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Cars {
  public class PullToGroundWithSuspension : MonoBehaviour, IMB_FixedUpdate, IMB_OnDrawGizmosSelected {
    [SerializeField]
    private Rigidbody2D rigidbody;
    [SerializeField]
    private LayerMask layerMask = SRLayers.Terrain.mask;
    [SerializeField]
    private float groundCheckDistance = 10;
    [SerializeField]
    private float suspensionDistance = 1;
    [SerializeField]
    private Vector2 offset;
    [SerializeField]
    private float frequency = 50;
    [SerializeField]
    private float dampingRatio = 20;

    private float prevX;
    private bool hasPrevX;

    public void FixedUpdate() {
      var pos = getPosition();
      var dir = getDirection();
      var hit = Physics2D.Raycast(pos, dir, groundCheckDistance, layerMask);
      if (hit) {
        // With suspensionDistance 1 and a hit at 0.8, x is 0.2 and -50 * 0.2 = -10 acts against
        // dir, pushing up. A hit at 1.5 gives x = -0.5, which pulls toward the ground.
        var x = this.suspensionDistance - hit.distance;
        var vel = x - this.prevX;
        // The first step after a miss has no valid previous x, so damping is skipped rather than
        // reacting to a stale value.
        if (!this.hasPrevX) vel = 0;
        this.prevX = x;
        this.hasPrevX = true;
        var deltaTime = Time.fixedDeltaTime;
        // vel is the change per step, so dividing by the step length turns it into a rate per
        // second.
        var force = -frequency * x - dampingRatio * vel / deltaTime;
        this.rigidbody.AddForceAtPosition(dir * force, pos);
        Debug.DrawRay(pos, dir * force, Color.blue);
      } else {
        hasPrevX = false;
        Debug.DrawRay(pos, dir * groundCheckDistance, Color.white);
      }
    }

    private Vector3 getPosition() {
      return this.rigidbody.transform.TransformPoint(offset);
    }

    private Vector2 getDirection() {
      // Subtracting 90 degrees turns the body's right axis into its down axis: at rotation 0 the
      // direction is (0, -1).
      var angle = this.rigidbody.transform.eulerAngles.z - 90;
      var radAngle = Mathf.Deg2Rad * angle;
      return angleToVector2(radAngle);
    }

    private static Vector2 angleToVector2(float angle) {
      return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
    }

    public void OnDrawGizmosSelected() {
      var pos = getPosition();
      Debug.DrawRay(pos, getDirection(), Color.red);
    }
  }
}
