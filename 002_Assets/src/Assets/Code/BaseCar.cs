using System;
using Assets.Code.CarVisuals;
using Assets.Code.GamePlugins;
using Code.Cars.events;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Code {
  using com.beltelor.LORVARELLib.Reactive;

  /// <summary>
  /// A car the player or the level drives: its body, the input of each physics step, boost and
  /// max speed, health, and whether it flipped over or lost.
  /// </summary>
  public abstract class BaseCar : MonoBehaviour, IMB_FixedUpdate, IMB_Update {
    /// <summary>AccelerateForward is the default value.</summary>
    public enum DriveMode { AccelerateForward, Nothing, AccelerateBackward }
    public enum WheelieState { NONE, BACK, FRONT }

    [NotNull] public Rigidbody2D body;
    [SerializeField] float _maxSpeed = 30, _maxTiltSpeed = 200, _tiltStrength = 50;

    public float maxSpeed { get { return _maxSpeed; } set { _maxSpeed = value; } }
    public float maxTiltSpeed { get { return _maxTiltSpeed; } set { _maxTiltSpeed = value; } }
    public float tiltStrength { get { return _tiltStrength; } set { _tiltStrength = value; } }

    float boost = 1, boostUntil;
    public float calculatedBoost => Time.time < boostUntil ? boost : 1;
    public float calculatedMaxSpeed => maxSpeed * calculatedBoost;

    public bool realPlayer { get; private set; }
    /// <summary>Set by the first step with drive input; until then the car stands as in a menu.</summary>
    public bool startedDriving { get; private set; }
    public bool flippedOver { get; protected set; }
    public bool lost { get; protected set; }
    public DriveMode driveModeForSounds { get; protected set; }
    public CarSprites carSprites { get; private set; }
    public Option<IRxRef<uint>> hp { get; private set; }

    /// <summary>Physics steps since a wheel last touched something.</summary>
    protected int lastWheelCollision;
    protected bool _wheelPositionsLocked;

    DriveMode inputDriveMode = DriveMode.Nothing, lastDriveMode = DriveMode.Nothing;
    float inputTilt;
    bool controlsActive = true, initialized;
    CarAnimationBase[] animations = new CarAnimationBase[0];

    public static DriveMode driveMode(bool forward, bool backward) =>
      forward == backward ? DriveMode.Nothing
      : forward ? DriveMode.AccelerateForward : DriveMode.AccelerateBackward;

    public virtual void init(
      bool realPlayer, Option<uint> startingHealth, Option<Tpl<CarSprites, AudioMixerGroup>> carSpritesOpt,
      Models.LevelNumber levelNumber
    ) {
      this.realPlayer = realPlayer;
      carSprites = carSpritesOpt.fold(() => GetComponentInChildren<CarSprites>(), t => createSprites(t._1, t._2));
      hp = startingHealth.map(h => RxRef.a(h));
      foreach (var hpRx in hp) hpRx.subscribe(h => {
        foreach (var e in GetComponentsInChildren<CarEventOnHpChange>()) e.onHpChanged(h);
      });
      animations = GetComponentsInChildren<CarAnimationBase>();
      foreach (var plugin in GetComponentsInChildren<BaseGamePlugin>()) plugin.init(this);
      initialized = true;
    }

    /// <summary>Puts the car's look on the body, its sounds going to the given group.</summary>
    protected virtual CarSprites createSprites(CarSprites carSpritesPrefab, AudioMixerGroup carAudioGroup) {
      var sprites = Instantiate(carSpritesPrefab, body.transform, false);
      foreach (var audio in sprites.GetComponentsInChildren<CarAudio>()) audio.init(carAudioGroup);
      return sprites;
    }

    public void setInput(DriveMode driveMode, float tilt) {
      inputDriveMode = driveMode;
      inputTilt = tilt;
    }

    /// <summary>While inactive the car gets no drive input nor tilt.</summary>
    public void setControlsActive(bool active) => controlsActive = active;

    public void speedBoost(float multiplier, float duration) {
      boost = multiplier;
      boostUntil = Time.time + duration;
    }

    public void FixedUpdate() {
      if (!initialized) return;
      var mode = controlsActive ? inputDriveMode : DriveMode.Nothing;
      if (mode != DriveMode.Nothing) startedDriving = true;
      lastDriveMode = mode;
      updatePhysicsInner(mode, controlsActive ? inputTilt : 0);
    }

    public void Update() {
      if (!initialized) return;
      foreach (var animation in animations) {
        if (startedDriving) animation.update(this, lastDriveMode, lastWheelCollision);
        else animation.inMenuUpdate();
      }
    }

    protected abstract void updatePhysicsInner(DriveMode driveMode, float tilt);
  }
}
