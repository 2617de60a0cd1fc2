/*
 * Adds two controls to the standard play screen for a skateboard: a jump button and a tilt control
 * with two buttons. The tilt buttons are bound to the left and right player actions. Tilt input
 * counts only while the game is not paused. setCarControlsActive turns the tilt buttons on or off
 * along with the base controls. A jump gives the board's body an upward impulse, but only while
 * its wheels touch the ground.
 */
using Assets.Code.Cars;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  public class SkateboardPlayUI : StandardPlayUI {
    [SerializeField, NotNull] private UIClickForwarder jumpButton;
    [SerializeField, NotNull] private DualButtonModule skateboardTilt;
    /// <summary>
    /// Size of the one-off upward impulse; its effect on velocity scales inversely with the body's
    /// mass.
    /// </summary>
    [SerializeField] private float jumpForce = 30;

    public new class Init : StandardPlayUI.Init {
      private readonly SkateboardPlayUI backing;
      private readonly Option<SkateAnimationBinding> animBindingOpt;
      private readonly BaseCarWithWheels car;
      private readonly DualButtonModule.Init skateboardTiltInit;

      public Init(
        SkateboardPlayUI backing, StandardPlayUI.StandardPlayUIConstructorParams parameters,
        BaseCarWithWheels car
      ) : base(backing, parameters) {
        this.backing = backing;
        this.car = car;
        // Holds nothing when the car body has no SkateAnimationBinding component.
        animBindingOpt = F.opt(car.body.GetComponent<SkateAnimationBinding>());
        skateboardTiltInit = new DualButtonModule.Init(
          backing.skateboardTilt,
          new [] {InputController.playerActions.left},
          new [] {InputController.playerActions.right},
          () => _pauseState.value != PlayUI.PauseState.PAUSED
        );
        backing.jumpButton.onClick.subscribe(_ => {
          // Blocks jumps while airborne, so repeated presses cannot stack impulses in mid-air.
          if (!car.wheelsInAir) {
            car.body.AddForce(Vector2.up * backing.jumpForce, ForceMode2D.Impulse);
          }
        });
      }

      public override void setCarControlsActive(bool active) {
        // The base controls are switched first, then the tilt buttons follow the same flag.
        base.setCarControlsActive(active);
        skateboardTiltInit.enableButtons(active);
      }
    }
  }
}
