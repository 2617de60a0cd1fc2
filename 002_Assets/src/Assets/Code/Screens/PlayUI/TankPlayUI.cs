/*
 * Adds a cannon to the standard play UI. A fire button or the X action launches a burst of
 * projectiles from a projectile binding found on the car, gated by a cooldown. The component
 * forwards Unity's Update to Init through an event, and Init uses it to run down the cooldown and
 * fill the fire image. Each burst runs as a coroutine on the component, adding recoil to the car
 * and an impulse to each spawned projectile. Without a projectile binding on the car, firing and
 * the cooldown display do nothing.
 */
using System;
using System.Collections;
using Assets.Code.Sounds;
using Code.events;
using JetBrains.Annotations;
using com.beltelor.LORVARELLib;
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using static Assets.Code.Sounds.SoundInfo;
using ObservableExts = com.beltelor.LORVARELLib.Extensions.ObservableExts;
using com.beltelor.ObroVia.Components.Controller;
using InControl;
using com.beltelor.LORVARELLib.Extensions;
using Logger = com.beltelor.LORVARELLib.Logger.Log;

namespace Assets.Code.Screens.PlayUI {
  public class TankPlayUI : StandardPlayUI, com.beltelor.LORVARELLib.Components.Interfaces.IMB_Update {
    [SerializeField, NotNull] private UIClickForwarder fireClick;
    [SerializeField, NotNull] private Image fireImage;

    private event Action onUpdate;

    public void Update() {
      onUpdate?.Invoke();
    }

    public class Init : StandardPlayUI.Init, IDisposable {
      private readonly TankPlayUI backing;
      protected readonly com.beltelor.LORVARELLib.dispose.DisposableTracker tracker;
      private float currentCooldown;
      private Option<float> fireCooldown;

      protected Option<CarProjectileBinding> projectileBindingOpt;
      /// <summary>
      /// A second fire source, pushed from the keyboard in onUpdate.
      /// </summary>
      private readonly Subject<Unit> editorFireClick;

      public Init(TankPlayUI backing, StandardPlayUIConstructorParams parameters) : base(backing, parameters) {
        this.backing = backing;
        tracker = new com.beltelor.LORVARELLib.dispose.DisposableTracker();
        editorFireClick = new Subject<Unit>();
        var car = parameters.car;
        projectileBindingOpt = F.opt(car.GetComponentInChildren<CarProjectileBinding>());
        fireCooldown = projectileBindingOpt.map(b => b.fireCooldown);
        // Registered here and removed through the tracker on Dispose.
        backing.onUpdate += onUpdate;
        tracker.track(new Subscription(() => backing.onUpdate -= onUpdate));
        var fire = new PlayUIButton(
          backing, new[] { backing.fireClick.gameObject }, new[] { InputController.playerActions.x },
          isActive: () => _pauseState.value != PauseState.PAUSED
        );
        // A shot waits for the cooldown to run out.
        fire.onClick.join(editorFireClick).subscribe(_ => {
          foreach (var binding in projectileBindingOpt) {
            // The return leaves the handler during cooldown, so presses then are dropped, not
            // queued.
            if (currentCooldown > 0) return;
            // The cooldown is reset before the burst starts, so a press during a burst's waits is
            // dropped as well.
            currentCooldown = binding.fireCooldown;
            binding.particles.Play();
            backing.StartCoroutine(fireCannon(binding, car));
          }
        });
      }

      public void Dispose() => tracker.Dispose();

      /// <summary>
      /// The cooldown keeps falling below zero, but InverseLerp clamps, so the image stays full.
      /// For example, a cooldown of 2 with 0.5 left fills 0.75.
      /// </summary>
      public void onUpdate() {
        foreach (var cooldown in fireCooldown) {
          currentCooldown -= Time.deltaTime;
          backing.fireImage.fillAmount = Mathf.InverseLerp(cooldown, 0, currentCooldown);
        }

        // A held key pushes every frame, and the cooldown limits it to one burst per cooldown.
        if (Input.GetKey(KeyCode.Keypad0)) editorFireClick.push(F.unit);
      }

      /// <summary>
      /// One wait object serves every shot, and a wait also follows the last shot. The sound and
      /// event fire even when projectileCount is 0.
      /// </summary>
      public IEnumerator fireCannon(CarProjectileBinding binding, BaseCar car) {
        var waitForSeconds = new WaitForSeconds(binding.projectileShootingRate);
        foreach (var sound in binding.shootingSound.value)
          if (Settings.soundsEnabled.value) sound.play();
        binding.onShootCodeEvent?.invoke();
        for (var i = 0; i < binding.projectileCount; i++) {
          shootProjectile(binding, car);
          yield return waitForSeconds;
        }
      }

      /// <summary>
      /// The shot direction is the shot point's local right, and the car gets an opposite impulse
      /// as recoil.
      /// </summary>
      public void shootProjectile(CarProjectileBinding binding, BaseCar car) {
        var driveDirection = binding.shotPosition.right;
        car.body.AddForce(-driveDirection * binding.pushBackForce, ForceMode2D.Impulse);
        var projectileMovement = UnityEngine.Object.Instantiate(binding.projectilePrefab);
        projectileMovement.transform.position = binding.shotPosition.position;
        projectileMovement.changeImageRotation(binding.shotPosition.rotation);
        // Inherited velocity is the base, and the firing impulse adds on top of it.
        if (binding.inheritCarVelocity) {
          projectileMovement.body.velocity = car.body.velocity;
        }
        projectileMovement.body.AddForce(
          driveDirection * binding.fireForce,
          ForceMode2D.Impulse
        );
      }
    }
  }
}
