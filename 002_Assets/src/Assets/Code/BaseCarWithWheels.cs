/*
 * Tracks the state of a wheeled vehicle once per physics step and publishes it as reactive values
 * and streams: whether its wheels are airborne, back and front flip counts, the wheelie state and
 * the sprite of the surface a wheel last touched. init subscribes the wheel and biker-head
 * collision streams, whose handlers reset frame counters to zero. The sealed updatePhysicsInner
 * then reads those counters, derives flips and wheelies, and increments the counters, so the value
 * a step sees tells how many steps ago a contact happened. LateUpdate moves wheel sprites after
 * physics.
 */
using System;
using AdvancedInspector;
using Assets.Code.Sounds;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code {
using com.beltelor.LORVARELLib.Reactive;
[AdvancedInspector.AdvancedInspector(true)]
public abstract class BaseCarWithWheels : BaseCar {
  private const string MOTORCYCLE = "Motorcycle";

  #region Motorcycle

  [NotNull, SerializeField, FormerlySerializedAs("leftWheel")]
  private Rigidbody2D _leftWheel;
  [NotNull, SerializeField, FormerlySerializedAs("rightWheel")]
  private Rigidbody2D _rightWheel;

  public Rigidbody2D leftWheel { get { return _leftWheel; } }
  public Rigidbody2D rightWheel { get { return _rightWheel; } }

  [Group(MOTORCYCLE)]
  [SerializeField] private bool isMotorcycle;
  [Group(MOTORCYCLE)]
  protected bool isMotorcycleOn { get { return isMotorcycle; } }

  [Group(MOTORCYCLE)]
  [SerializeField, Inspect("isMotorcycleOn")]
  private Rigidbody2D bikerHead;

  #endregion

  #region wheelie

  readonly Subject<Unit> _headHit = new Subject<Unit>();
  public IObservable<Unit> headHit { get { return _headHit; } }

  [SerializeField] private float wheelieStart;

  #endregion wheelie

  #region flips

  private bool backflipStarted, frontflipStarted, previousInAir;
  private int framesOnGround;

  readonly RxRef<int> _backflips = new RxRef<int>(0);
  readonly RxRef<int> _frontflips = new RxRef<int>(0);
  readonly Subject<Tpl<bool, int>> _flipPerformed = new Subject<Tpl<bool, int>>();

  public IRxVal<int> backflips { get { return _backflips; } }
  public IRxVal<int> frontflips { get { return _frontflips; } }
  public IObservable<Tpl<bool, int>> flipPerformed { get { return _flipPerformed; } }


  #endregion

  public bool wheelsInAir { get; private set; }
  private int framesSinceWheelLeftCollision;
  private int framesSinceWheelRightCollision;
  private int framesSinceHeadCollision;

  readonly RxRef<WheelieState> _wheelieState = new RxRef<WheelieState>(WheelieState.NONE);
  public IRxVal<WheelieState> wheelieState { get { return _wheelieState; } }
  private WheelieState previousWheelie = WheelieState.NONE;
  private int previousQuadrant = -1;

  private Option<Sprite> wheelTouchSprite = F.none<Sprite>();
  readonly IRxRef<Option<Sprite>> _wheelTouch = RxRef.a(F.none<Sprite>());
  public IRxVal<Option<Sprite>> wheelTouch { get { return _wheelTouch; } }

  protected sealed override void updatePhysicsInner(DriveMode driveMode, float tilt) {
    // Airborne once no wheel contact has reset the counter for three steps; this method advances
    // the counter only for a real player.
    wheelsInAir = lastWheelCollision >= 3;
    updatePhysicsInner(driveMode, tilt, wheelsInAir);

    var zDeg = body.transform.eulerAngles.z;
    // Motorcycles use a narrower upside-down band: at 95 degrees a car counts as flipped over but
    // a motorcycle does not.
    flippedOver = 
      !isMotorcycle
      ? (zDeg >= 90 && zDeg <= 270)
      : (zDeg >= 100 && zDeg <= 240);

    if (realPlayer) {
      // The touched sprite is published for one step and then cleared, so steps with no wheel
      // contact publish none.
      _wheelTouch.value = wheelTouchSprite;
      wheelTouchSprite = F.none<Sprite>();

      var headIsFine = framesSinceHeadCollision >= 2;
      var flipInAir = wheelsInAir && headIsFine;
      // Angles from 315 up to 360 fall through every branch and stay in quadrant 0, e.g. 350
      // degrees gives quadrant 0.
      var quadrant = 0;
      if (zDeg < 45) quadrant = 0;
      else if (zDeg < 135) quadrant = 1;
      else if (zDeg < 225) quadrant = 2;
      else if (zDeg < 315) quadrant = 3;

      bool inAir = wheelsInAir && (quadrant != 2 || wheelsInAir);
      if (inAir) framesOnGround = 0;
      else {
        framesOnGround++;
        // A recent head hit makes each ground frame count as four, so the flip-progress reset
        // below comes sooner.
        if (framesSinceHeadCollision <= 2) framesOnGround += 3;
      }

      // Flips
      if (inAir) {
        // A back flip must pass quadrant 1 and then return to 0 straight from 3 (0, 1, 2, 3, 0). A
        // front flip runs the other way (0, 3, 2, 1, 0).
        if (quadrant == 1) backflipStarted = true;
        if (quadrant == 3) frontflipStarted = true;
        if (quadrant == 0) {
          if (previousQuadrant == 3 && backflipStarted) {
            _backflips.value++;
            // The flag is true for a back flip and false for a front flip, with a count of one.
            _flipPerformed.push(F.t(true, 1));
          }
          if (previousQuadrant == 1 && frontflipStarted) {
            _frontflips.value++;
            _flipPerformed.push(F.t(false, 1));
          }
          backflipStarted = false;
          frontflipStarted = false;
        }
      }
      else {
        // After more than 20 ground frames, the partial rotation is forgotten so a later jump
        // starts a new flip.
        if (framesOnGround > 20) {
          previousQuadrant = -1;
          backflipStarted = false;
          frontflipStarted = false;
        }
      }


      // Wheelie

      // check if left wheel hit recently
      var wheelLeftHit = (framesSinceWheelLeftCollision <= 3);
      var wheelRightHit = (framesSinceWheelRightCollision <= 3);
      var wheelieState = WheelieState.NONE;

      // Wheelies only count if the head HASN'T touched
      if (wheelLeftHit ^ wheelRightHit && framesSinceHeadCollision > 1) {
        if (wheelLeftHit) wheelieState = WheelieState.BACK;
        else if (wheelRightHit) wheelieState = WheelieState.FRONT;

        // The timer starts only on the step where a wheelie begins, so it measures how long the
        // wheelie has lasted.
        if (previousWheelie == WheelieState.NONE) wheelieStart = Time.time;
      }

      previousInAir = flipInAir;
      previousQuadrant = quadrant;
      previousWheelie = wheelieState;
      // A wheelie is published only after it has lasted more than 1.5 seconds; shorter ones
      // publish NONE.
      if (wheelieState != WheelieState.NONE && Time.time - wheelieStart > 1.5f) {
        _wheelieState.value = wheelieState;
      }
      else _wheelieState.value = WheelieState.NONE;

      // update wheel frames so that if collisions stopped for too long, stop giving
      // wheelie awards
      framesSinceWheelLeftCollision++;
      framesSinceWheelRightCollision++;
      framesSinceHeadCollision++;

      lastWheelCollision++;
    }
  }

  public virtual void updatePhysicsInner(DriveMode driveMode, float tilt, bool wheelsInAir) {}

  WheelSprite[] wheelSprites = new WheelSprite[0];

  public override void init(
    bool realPlayer, Option<uint> startingHealth, Option<Tpl<CarSprites, UnityEngine.Audio.AudioMixerGroup>> carSpritesOpt,
    Models.LevelNumber levelNumber
  ) {
    base.init(realPlayer, startingHealth, carSpritesOpt, levelNumber);
    var left = _leftWheel.gameObject.EnsureComponent<Collision2DObs>().collisionEnterStay;
    var right = _rightWheel.gameObject.EnsureComponent<Collision2DObs>().collisionEnterStay;
    // Either wheel's contact marks the car as grounded; each wheel also feeds its own counter.
    left.join(right).subscribe(onFirstGroundTouch);
    left.subscribe(onWheelLeftTouch);
    right.subscribe(onWheelRightTouch);
    // The biker head is optional; without it the head counter is never reset, so head hits never
    // block flips or wheelies.
    if (bikerHead) bikerHead.gameObject.EnsureComponent<Collision2DObs>().collisionEnter.subscribe(onHeadCollisionEnter);
    // Each wheel sprite follows the physics wheel nearest to it.
    if (carSprites) wheelSprites = carSprites.GetComponentsInChildren<WheelSprite>();
    foreach (var sprite in wheelSprites) {
      var p = sprite.transform.position;
      // Each sprite goes to whichever physics wheel is closer; on a tie it goes to the left wheel.
      var nearLeft = (p - _leftWheel.transform.position).magnitude <= (p - _rightWheel.transform.position).magnitude;
      sprite.init(nearLeft ? _leftWheel : _rightWheel, this);
    }
  }

  public void LateUpdate() {
    // Runs after physics each frame and passes the lock flag to every wheel sprite.
    foreach (var sprite in wheelSprites) sprite.onLateUpdate(_wheelPositionsLocked);
  }

  private void onWheelTouch(Collision2D col) {
    if (!col.gameObject) return;
    var sRend = col.gameObject.GetComponent<SpriteRenderer>();
    if (!sRend) return;
    if (!sRend.sprite) return;
    // Records only objects that carry a SpriteRenderer with a sprite; the next physics step
    // publishes it.
    wheelTouchSprite = sRend.sprite.some();
  }

  #region Collisions

  private void onFirstGroundTouch(Collision2D c) {
    lastWheelCollision = 0;
  }
  private void onHeadCollisionEnter(Collision2D c) {
    if (!c.gameObject) return;
    var layer = c.gameObject.layer;

    // Contacts with the car's own body, its wheels or its cage are not head hits.
    if (
    // car body
      layer == (int) SRLayers.Body ||
    // wheels
      layer == (int) SRLayers.Wheel ||
    // own cage
      layer == (int) SRLayers.Biker_Cage
    ) return;

    // It means we hit our head, so it's bad for wheelies and flips.
    framesSinceHeadCollision = 0;
    _headHit.push(F.unit);
  }

  private void onWheelLeftTouch(Collision2D c) {
    onWheelTouch(c);
    framesSinceWheelLeftCollision = 0;
  }

  private void onWheelRightTouch(Collision2D c) {
    onWheelTouch(c);
    framesSinceWheelRightCollision = 0;
  }

  #endregion

  public void lockWheelPositions(bool locked) {
    // Read by every wheel sprite in LateUpdate.
    _wheelPositionsLocked = locked;
  }
}
}
