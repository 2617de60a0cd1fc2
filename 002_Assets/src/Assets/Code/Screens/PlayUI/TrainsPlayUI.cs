/*
 * Adds a speedometer and a per-level tutorial line to the standard play UI. The component forwards
 * FixedUpdate to Init through an event. Each physics step, Init sets the speedometer target from
 * the car's speed. The tracker removes the handler on Dispose.
 */
using System;
using JetBrains.Annotations;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.PlayUI {
  public class TrainsPlayUI : StandardPlayUI, com.beltelor.LORVARELLib.Components.Interfaces.IMB_FixedUpdate {
    [SerializeField] [NotNull] private Assets.Code.UI.SpeedometerBinding speedometer;
    [SerializeField] private Text tutorialText;

    private event Action onFixedUpdate;

    public void FixedUpdate() {
      onFixedUpdate?.Invoke();
    }

    [SerializeField] private float maxSpeed = 40;

    private static readonly string[] tutorialTexts = new[] {
      "Tap button to go faster!",
      "Tap to drive at full speed!"
    };

    public class Init : StandardPlayUI.Init {
      private readonly TrainsPlayUI backing;
      private readonly BaseCar car;

      public void Dispose() {
        tracker.Dispose();
      }

      protected readonly DisposableTracker tracker = new DisposableTracker();

      public Init(TrainsPlayUI backing, StandardPlayUIConstructorParams parameters, LevelNumber levelNumber) : base(
        backing, parameters
      ) {
        this.backing = backing;
        backing.onFixedUpdate += onFixedUpdate;
        tracker.track(new com.beltelor.LORVARELLib.Reactive.Subscription(() => {
            if (com.beltelor.LORVARELLib.Logger.Log.isDebug) com.beltelor.LORVARELLib.Logger.Log.rdebug($"Unsubscribing from handlers: {this}");
            backing.onFixedUpdate -= onFixedUpdate;
          }
        ));

        car = parameters.car;
        // Runs only if a tutorial text is assigned. Levels 1 and 2 use the first and second
        // entries; higher levels find no entry and leave the text untouched.
        foreach (var text in backing.tutorialText.opt()) {
          var result = tutorialTexts.get(levelNumber.value - 1);
          foreach (var tutorial in result) {
            text.text = tutorial;
            text.gameObject.SetActive(true);
          }
        }
      }

      /// <summary>
      /// Speed as a fraction of maxSpeed: 20 against 40 gives 0.5, and nothing caps it at 1.
      /// </summary>
      public void onFixedUpdate() {
        backing.speedometer.targetPercentage = car.body.velocity.magnitude / backing.maxSpeed;
      }
    }
  }
}
