/*
 * Adds a turbo button and a finish-place counter to the standard play screen for race cars. Init
 * hooks the screen's per-frame Update to a cooldown countdown, and the tracker removes that hook
 * on Dispose. A turbo press is accepted only when the cooldown has run out. It then restarts the
 * cooldown, writes the turbo tuning onto the car, plays a sound and starts the particles. After
 * turboDuration it writes back the tuning that was read from the car when Init was built.
 */
using System;
using Assets.Code.Models;
using Assets.Code.Sounds;
using Assets.Code.Utils;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.ObroVia.unity_serialization;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Utilities;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Log = com.beltelor.LORVARELLib.Logger.Log;
using Object = UnityEngine.Object;

namespace Assets.Code.Screens.PlayUI {
  using com.beltelor.LORVARELLib.Reactive;

  public class RCPlayUI : StandardPlayUI, IMB_Update {
    [SerializeField] private float turboDuration;
    [SerializeField] private float turboCooldown;
    [SerializeField, NotNull] private UIClickForwarder turbo;
    [SerializeField, NotNull] private CarSpeedParameters turboParameters;
    [SerializeField, NotNull] private Image turboImage;
    [SerializeField, NotNull] private SoundInfo turboSound;
    [SerializeField, NotNull] private FinishPlaceCounter finishCounter;
    /// <summary>
    /// Update raises this every frame, and Init adds its cooldown handler to it, so the countdown
    /// runs only while this behaviour gets Update calls.
    /// </summary>
    private event Action onUpdate;
    public void Update() => onUpdate?.Invoke();

    /// <summary>
    /// A snapshot of six car tuning values: the constructor reads them from a car, and apply writes
    /// the same six back, so one instance can restore or override a car's handling.
    /// </summary>
    [Serializable] public class CarSpeedParameters {
      [SerializeField] private float maxSpeed;
      [SerializeField] private float wheelSpeed;
      [SerializeField] private float wheelForce;
      [SerializeField] private float forceRight;
      [SerializeField] private float rotationForce;
      [SerializeField] private Vector2 relativeForce;

      public CarSpeedParameters(Car car) {
        maxSpeed = car.maxSpeed;
        wheelSpeed = car.wheelSpeed;
        wheelForce = car.wheelForce;
        forceRight = car.forceRight;
        rotationForce = car.rotationForce;
        relativeForce = car.relativeForce;
      }

      public void apply(Car car) {
        car.maxSpeed       = maxSpeed;
        car.wheelSpeed     = wheelSpeed;
        car.wheelForce     = wheelForce;
        car.forceRight     = forceRight;
        car.rotationForce  = rotationForce;
        car.relativeForce  = relativeForce;
      }
    }

    public new class Init : StandardPlayUI.Init {
      protected readonly DisposableTracker tracker;
      private readonly RCPlayUI backing;
      private readonly Subject<FinishPlace> _onRCFinished = new Subject<FinishPlace>();

      /// <summary>
      /// Starts at 0, so turbo can be used at once. The per-frame handler keeps subtracting past
      /// zero with no clamp, so any value at or below zero means ready.
      /// </summary>
      private float cooldownLeft;

      public Init(RCPlayUI backing, StandardPlayUIConstructorParams parameters) : base(backing, parameters) {
        this.backing = backing;
        tracker = new DisposableTracker();
        backing.onUpdate += onUpdate;
        // Registers the removal of the handler, so Dispose stops further countdown calls on the
        // backing behaviour.
        tracker.track(new Subscription(() => backing.onUpdate -= onUpdate));
        backing.finishCounter.init(onRCFinished);
        // Turbo puts the turbo values on the car and its turbo particles on for turboDuration, then
        // its own values back.
        foreach (var car in F.opt(parameters.car as Car)) {
          // Read once at construction, so each restore after a turbo writes back these values, not
          // whatever the car held just before the press.
          var normal = new CarSpeedParameters(car);
          var particles = car.GetComponentsInChildren<RCTurboParticles>();
          backing.turbo.onClick.subscribe(_ => {
            // Ignores presses during cooldown. For example, with turboCooldown 4, a second press 2
            // seconds after the first finds cooldownLeft near 2 and returns.
            if (cooldownLeft > 0) return;
            cooldownLeft = backing.turboCooldown;
            backing.turboParameters.apply(car);
            backing.turboSound.playIfSet();
            foreach (var p in particles) p.setEmission(true);
            ASync.WithDelay(backing.turboDuration, () => {
              normal.apply(car);
              foreach (var p in particles) p.setEmission(false);
            }, backing);
          });
        }
      }

      public void Dispose() => tracker.Dispose();
      public IObservable<FinishPlace> onRCFinished => _onRCFinished;
      void onUpdate() {
        cooldownLeft -= Time.deltaTime;
        // Fill rises from 0 at a press to 1 when ready: with turboCooldown 4 and cooldownLeft 3,
        // (3-4)/(0-4) gives 0.25. InverseLerp clamps, so negative leftovers stay at 1.
        backing.turboImage.fillAmount = Mathf.InverseLerp(backing.turboCooldown, 0, cooldownLeft);
      }
    }
  }
}
