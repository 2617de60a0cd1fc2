/*
 * Keeps a wheel sprite on its physics wheel. init stores the sprite's start position and the
 * wheel's offset from the car body in the body's frame. Each onLateUpdate copies the wheel's
 * rotation and moves the sprite by the wheel's shift, with the distance clamped. init must run
 * before onLateUpdate, since that method reads carWheel and car.
 */
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.Code {
    public class WheelSprite : MonoBehaviour {

        protected Rigidbody2D carWheel;
        protected Vector3 spriteToRealDiff;
        protected Vector3 initialPos;
        protected Vector3 initialPhysicsPos;

        protected BaseCar car;

        public float maxWheelDist = 0.8f;

        public virtual void init(Rigidbody2D carWheel, BaseCarWithWheels car) {
            this.carWheel = carWheel;
            this.car = car;
            this.initialPos = transform.localPosition;
            // Taken in the body's frame, as onLateUpdate reads it, so a car placed rotated keeps
            // its sprites on the wheels.
            this.initialPhysicsPos = car.body.transform.worldToLocalMatrix.MultiplyVector(currentWheelRelativePos());

            // Gap between the sprite and the physics wheel, added back on every update so the
            // sprite starts where it was placed.
            spriteToRealDiff = transform.localPosition - this.initialPhysicsPos;
        }

        public virtual void rotateWheelsInMenu(float ammount) {
            transform.Rotate(new Vector3(0, 0, ammount));
        }

        protected Vector3 currentWheelRelativePos() {
            return carWheel.transform.position - car.body.transform.position;
        }

        public virtual void onLateUpdate(bool wheelPositionsLocked) {
            // Copies only local rotation, so the wheel's spin shows without its position.
            this.transform.localRotation = this.carWheel.transform.localRotation;

            var w2Local = car.body.transform.worldToLocalMatrix;
            this.transform.localPosition = spriteToRealDiff + w2Local.MultiplyVector(currentWheelRelativePos());
            // Limits drift from the start position. A 1.0 offset with maxWheelDist 0.8 is cut to
            // 0.8, and locked positions clamp to 0 so the sprite stays at initialPos.
            this.transform.localPosition = initialPos + Vector3.ClampMagnitude(transform.localPosition - initialPos, wheelPositionsLocked ? 0 : maxWheelDist);
        }
    }
}
