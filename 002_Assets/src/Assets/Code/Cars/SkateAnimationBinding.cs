/*
 * Picks Spine animation names for a skateboard car from its state. In the air the choice depends
 * on vertical velocity; on the ground it depends on whether isRailing is set.
 */
using Assets.Code.CarVisuals;
using Spine.Unity;
using System;
using UnityEngine;

namespace Assets.Code.Cars {
  public class SkateAnimationBinding : MultipleCarAnimationsBase {
    [Serializable]
    private struct TrickAnimation {
      [SpineAnimation] public string animation;
    }

    [SerializeField]
    private float trickVerticalVelocityThreshold = .2f;
    [SerializeField, SpineAnimation]
    private string jumpAnimation;
    [SerializeField, SpineAnimation]
    private string fallAnimation;
    [SerializeField, SpineAnimation]
    private string rideAnimation;
    [SerializeField, SpineAnimation]
    private string railingAnimation;
    [SerializeField]
    private TrickAnimation[] trickAnimations;

    public bool isRailing { get; set; }

    protected override void setInAirAnimation(BaseCar car) {
      // With a threshold of 0.2, a y velocity of 0.1 picks the first trick, 3 picks jump and -3
      // picks fall. A velocity of exactly 0.2 jumps and -0.2 falls. The trick branch needs at
      // least one trickAnimations entry.
      skeletonAnimation.AnimationName =
        Math.Abs(car.body.velocity.y) < trickVerticalVelocityThreshold ? trickAnimations[0].animation :
        car.body.velocity.y > 0 ? jumpAnimation :
        fallAnimation;
      skeletonAnimation.timeScale = 1;
    }

    protected override void setGroundAnimation(BaseCar car) {
      skeletonAnimation.AnimationName = isRailing ? railingAnimation : rideAnimation;
    }

    public void setLean(int lean) {
    }
  }
}
