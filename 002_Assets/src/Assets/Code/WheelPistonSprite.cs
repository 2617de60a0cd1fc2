/*
 * Wheel sprite that never rotates and only slides along the line from its start position toward
 * the anchor. It follows the physics wheel's shift along that line.
 */
using UnityEngine;

namespace Assets.Code {
    public class WheelPistonSprite : WheelSprite {
        public Transform anchor;
        private Vector3 direction;

        public override void init(Rigidbody2D carWheel, BaseCarWithWheels car) {
            base.init(carWheel, car);
            direction = (anchor.localPosition - this.initialPos).normalized;
        }

        public override void rotateWheelsInMenu(float ammount) {

        }

        public override void onLateUpdate(bool wheelPositionsLocked) {
            var w2Local = car.body.transform.worldToLocalMatrix;
            var wheelRelativeLocal = w2Local.MultiplyVector(currentWheelRelativePos());
            var diffFromInitial = wheelRelativeLocal - initialPhysicsPos;
            // The dot product keeps only the movement along the piston. With direction (0,1) and
            // shift (0.2,-0.3), the sprite moves -0.3.
            var distanceToMove = Vector2.Dot(diffFromInitial, direction);

            transform.localPosition = initialPos + direction * distanceToMove;
        }
    }
}
