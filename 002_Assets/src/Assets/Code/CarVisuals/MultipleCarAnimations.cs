using JetBrains.Annotations;
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.CarVisuals {
  // Used for cars that use SkeletonAnimation to animate itself.
  // The animationName parameter of the skeletonAnimation is changed based on which animation needs to be shown
  public class MultipleCarAnimations : MultipleCarAnimationsBase {
    [SerializeField, SpineAnimation] string inAirAnimationName;
    public bool isEnabled = true;

    protected override void setInAirAnimation(BaseCar car) {
      // When disabled, the current animation and time scale stay unchanged in the air.
      if (!isEnabled) return;
      skeletonAnimation.AnimationName = inAirAnimationName;
      skeletonAnimation.timeScale = 1;
    }
  }
}
