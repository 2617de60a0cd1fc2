/*
 * Reports a rough impact strength on each physics step. While the body touches the terrain, and on
 * the step after first contact, it pushes the squared change in velocity since the previous step.
 */
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
    public class MotorcycleCollision2DForce : MonoBehaviour {
        public readonly Subject<float> collisionForce = new Subject<float>();

        bool active, previousTouching;
        Vector2 previousVelocity;
        Rigidbody2D body;

        void Start() {
            body = GetComponent<Rigidbody2D>();
        }

        public void FixedUpdate() {
            var v = body.velocity;

            var touching = body.IsTouchingLayers(SRLayers.Terrain.mask);
            if (active | touching) {
                active = false;
                var d = v - previousVelocity;
                // Example: velocity dropping from (5,0) to (0,0) in one step pushes 25.
                collisionForce.push(d.sqrMagnitude);
            }

            if (!previousTouching & touching) {
                active = true;
            }

            previousTouching = touching;
            previousVelocity = v;
        }
    }
}
