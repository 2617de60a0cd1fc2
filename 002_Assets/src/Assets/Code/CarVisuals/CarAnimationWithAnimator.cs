using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.CarVisuals {
  // Used for cars that use Animator to animate themselves
  public class CarAnimationWithAnimator : CarAnimationSimple {
    [NotNull] public Animator animator;

    public override void inMenuUpdate() {
      // The controller must have a float parameter named "speed". Menus run at a fixed 1.
      animator.SetFloat(name: "speed", value: 1);
    }

    protected override void setSpeed(float speed) {
      animator.SetFloat(name: "speed", value: speed);
    }
  }
}
