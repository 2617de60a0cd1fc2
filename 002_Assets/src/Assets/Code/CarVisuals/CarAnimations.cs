/*
 * Base types for car animation components. CarAnimationBase is the contract for per-frame and
 * in-menu updates. CarAnimationSimple turns the car's motion into one speed value, which it passes
 * to the subclass's setSpeed. That speed comes from the left wheel's angular velocity or the
 * body's horizontal velocity. It is then scaled and clamped according to the chosen mode, and
 * finally limited to plus or minus animationMaxSpeed.
 */
using System;
using AdvancedInspector;
using JetBrains.Annotations;
using Spine;
using Spine.Unity;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Code.CarVisuals {
  public abstract class CarAnimationBase : MonoBehaviour  {
    public abstract void inMenuUpdate();
    public abstract void update(BaseCar car, BaseCar.DriveMode driveMode, int lastWheelCollision);
  }

  public abstract class CarAnimationSimple : CarAnimationBase {
    public CarSprites.AnimatorSpeedType animatorSpeedType = CarSprites.AnimatorSpeedType.LeftWheelRotation;
    public CarSprites.AnimatorClampType animatorClampType = CarSprites.AnimatorClampType.NonClamped;
    public float animatorSpeedRatio;
    public bool stopAnimationWhenReleased;
    public float animationMaxSpeed = 10000;

    public override void update(BaseCar car, BaseCar.DriveMode driveMode, int lastWheelCollision) {
      // Speed is forced to 0 only when stopAnimationWhenReleased is set and there is no input.
      // Example: wheel speed 50, ratio 0.2 and NonClamped give 10, then 10 is clamped to the max.
      var speed = stopAnimationWhenReleased && driveMode == BaseCar.DriveMode.Nothing ? 0 : 
        Mathf.Clamp(animatorScale(animatorSpeed(animatorSpeedType, car)), -animationMaxSpeed, animationMaxSpeed);
      setSpeed(speed);
    }

    protected abstract void setSpeed(float speed);

    public static float animatorSpeed(CarSprites.AnimatorSpeedType animatorSpeedType, BaseCar car) {
      switch (animatorSpeedType) {
        case CarSprites.AnimatorSpeedType.LeftWheelRotation:
          var cWCar = car as BaseCarWithWheels;
          // Returns the negated left wheel angular velocity. A car that is not a BaseCarWithWheels
          // gives 0.
          return -(cWCar?.leftWheel.angularVelocity ?? 0);
        case CarSprites.AnimatorSpeedType.BodyVelocityX:
          return car.body.velocity.x;
        default: throw new ArgumentOutOfRangeException();
      }
    }

    public float animatorScale(float speed) {
      switch (animatorClampType) {
        case CarSprites.AnimatorClampType.NonClamped: return speed * animatorSpeedRatio;
        // ClampedToZero drops backward motion: a scaled value of -3 becomes 0, while 3 stays 3.
        case CarSprites.AnimatorClampType.ClampedToZero: return Mathf.Max(speed * animatorSpeedRatio, 0);
        // mirrored - will always be positive
        case CarSprites.AnimatorClampType.Mirrored: return Mathf.Abs(speed * animatorSpeedRatio);
        default: throw new ArgumentOutOfRangeException();
      }
    }
  }
}
