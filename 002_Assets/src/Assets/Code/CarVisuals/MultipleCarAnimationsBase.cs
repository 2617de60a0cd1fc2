/*
 * Spine car animation that switches between in-air handling and ground animations picked by speed
 * band. The car counts as airborne once lastWheelCollision reaches framesToRegisterAirTime.
 * Otherwise the matching ground animation plays at a scaled, clamped time scale. The optional car
 * audio follows with the clip tied to the chosen state. Subclasses supply the in-air behaviour,
 * since the base version does nothing.
 */
using JetBrains.Annotations;
using Spine;
using Spine.Unity;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Code.CarVisuals {
  public abstract class MultipleCarAnimationsBase : CarAnimationBase {
    [SerializeField, NotNull] protected SkeletonAnimation skeletonAnimation;

    [SerializeField] protected CarSprites.AnimatorSpeedType animatorSpeedType = CarSprites.AnimatorSpeedType.LeftWheelRotation;
    [SerializeField] protected float animationMaxSpeed = 10000;
    [SerializeField] protected float animationMinSpeed = -10000;

    [SerializeField] protected CarAudio optionalCarAudio;
    [SerializeField] AudioClip inAirAnimationAudioClip;

    [SerializeField] int framesToRegisterAirTime = 10;

    [SerializeField] AnimationBasedOnSpeed[] animations;

    [System.Serializable]
    public struct AnimationBasedOnSpeed {
      [SpineAnimation] public string animationName;
      public float speedThreshold;
      public float speedRatio;
      public AudioClip audioClip;
    }

    public override void inMenuUpdate() {
    }

    public override void update(BaseCar car, BaseCar.DriveMode driveMode, int lastWheelCollision) {
      // With the default of 10, a value of 9 keeps ground animations and 10 switches to the in-air
      // branch.
      var isInAir = lastWheelCollision >= framesToRegisterAirTime;

      if (isInAir) {
        setInAirAnimation(car);

        optionalCarAudio?.changeAudioClip(inAirAnimationAudioClip, false);
      }
      else {
        setGroundAnimation(car);
      }

      // Runs after either branch, so the track 0 entry gets timeScaleMinimum 1 every update.
      skeletonAnimation.state.GetCurrent(0).timeScaleMinimum = 1;
    }

    protected virtual void setInAirAnimation(BaseCar car) {}

    protected virtual void setGroundAnimation(BaseCar car) {
      // Starts from the first entry, so animations must contain at least one element.
      var activeAnimation = animations[0];
      var speed = CarAnimationSimple.animatorSpeed(animatorSpeedType, car);

      // The last entry in array order whose threshold the speed meets wins. Example: thresholds 0,
      // 5, 10 with speed 7 select the second entry. Speeds below every threshold keep entry 0.
      foreach (var anim in animations) {
        if (speed >= anim.speedThreshold) {
          activeAnimation = anim;
        }
      }

      // Example: speed 7, ratio 0.5 gives time scale 3.5, kept within animationMinSpeed and
      // animationMaxSpeed.
      var resultSpeed = Mathf.Clamp(speed * activeAnimation.speedRatio, animationMinSpeed, animationMaxSpeed);
      skeletonAnimation.AnimationName = activeAnimation.animationName;
      skeletonAnimation.timeScale = resultSpeed;

      optionalCarAudio?.changeAudioClip(activeAnimation.audioClip, false);
    }
  }
}
