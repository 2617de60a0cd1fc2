/*
 * Sets a Spine SkeletonAnimation's time scale as its playback speed. Menu updates change nothing.
 */
using Spine.Unity;

namespace Assets.Code.CarVisuals {
  public class CarAnimationWithSkeletonAnimation : CarAnimationSimple {
    public SkeletonAnimation skeletonAnimation;

    public override void inMenuUpdate() {
    }

    protected override void setSpeed(float speed) {
      skeletonAnimation.timeScale = speed;
    }
  }
}
