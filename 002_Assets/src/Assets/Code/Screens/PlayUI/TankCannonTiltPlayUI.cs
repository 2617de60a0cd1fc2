/*
 * Adds a rotatable cannon to the tank play UI. Tilt buttons, or left, right and the triggers, set
 * a tilt rate, and every physics step turns the cannon by that rate within angle limits. The
 * component forwards FixedUpdate to Init through an event. Init subscribes in its constructor, and
 * its tracker removes the handler on Dispose. Angle limits come from the component unless the car
 * carries a cannon binding, whose own limits then apply.
 */
using System;
using InControl;
using JetBrains.Annotations;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using Logger = com.beltelor.LORVARELLib.Logger.Log;

namespace Assets.Code.Screens.PlayUI {
  public class TankCannonTiltPlayUI : TankPlayUI, com.beltelor.LORVARELLib.Components.Interfaces.IMB_FixedUpdate {
    [SerializeField] private float cannonTiltSpeed;
    [SerializeField] private float minRotateBy;
    [SerializeField] private float maxRotateBy;
    [SerializeField] private DualButtonModule tiltCannon;

    private event Action onFixedUpdate;

    public void FixedUpdate() {
      onFixedUpdate?.Invoke();
    }

    public class Init : TankPlayUI.Init {
      private readonly TankCannonTiltPlayUI backing;
      private readonly float _minRotate;
      private readonly float _maxRotate;

      private float cannonTilt;

      private readonly Option<TankCannonBinding> cannonBindingOpt;
      private readonly DualButtonModule.Init tiltCannonInit;
      private float rotatedBy;

      /// <summary>
      /// Removes the fixed-update handler registered in the constructor.
      /// </summary>
      public void Dispose() {
        tracker.Dispose();
      }

      protected readonly DisposableTracker tracker = new DisposableTracker();

      public Init(
        TankCannonTiltPlayUI backing, StandardPlayUIConstructorParams parameters
      ) : base(backing, parameters) {
        this.backing = backing;
        backing.onFixedUpdate += onFixedUpdate;
        tracker.track(new Subscription(() => {
            if (Logger.isDebug) Logger.rdebug($"Unsubscribing from handlers: {this}");
            backing.onFixedUpdate -= onFixedUpdate;
          }
        ));

        var car = parameters.car;
        // Searched among the car's sprite children. Without it, tilt input is still read, but
        // nothing rotates.
        cannonBindingOpt = F.opt(car.carSprites.GetComponentInChildren<TankCannonBinding>());
        _minRotate = backing.minRotateBy;
        _maxRotate = backing.maxRotateBy;

        // The car's own limits replace the component's, and the target graphics are shown.
        foreach (var cannonBinding in cannonBindingOpt) {
          cannonBinding.cannonTargetGraphics.SetActive(true);
          _minRotate = cannonBinding.minRotateBy;
          _maxRotate = cannonBinding.maxRotateBy;
        }

        tiltCannonInit = new DualButtonModule.Init(
          backing.tiltCannon, 
          new[] {
            InputController.playerActions.left,
            InputController.playerActions.leftTrigger,
          },
          new[] {
            InputController.playerActions.right,
            InputController.playerActions.rightTrigger,
          },
          () => _pauseState.value != PauseState.PAUSED
        );
        // Keeps the latest tilt from the buttons, read on each physics step.
        tiltCannonInit.outputRx.subscribeWhileAlive(backing, a => cannonTilt = a);

        // The triggers now steer the cannon, so go keeps only the A action.
        go.actions = new[] {
          InputController.playerActions.a
        };
      }

      /// <summary>
      /// Integrates tilt into an absolute angle around z. For example, speed 90, tilt 1 and a step
      /// of 0.02 add 1.8 degrees; at 44 with a max of 45, the result is clamped to 45.
      /// </summary>
      public void onFixedUpdate() {
        foreach (var cannonBinding in cannonBindingOpt) {
          var rotateBy = backing.cannonTiltSpeed * cannonTilt * Time.fixedDeltaTime;
          rotatedBy = Mathf.Clamp(rotatedBy + rotateBy, _minRotate, _maxRotate);
          cannonBinding.cannon.localRotation = Quaternion.Euler(Vector3.forward * rotatedBy);
        }
      }

      /// <summary>
      /// Cannon buttons follow the car controls on and off as well.
      /// </summary>
      public override void setCarControlsActive(bool active) {
        base.setCarControlsActive(active);
        tiltCannonInit.enableButtons(active);
      }
    }
  }
}
