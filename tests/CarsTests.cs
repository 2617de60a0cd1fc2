/*
 * Drives car and level components through the EngineHost simulation. A helper builds a car with a
 * body, two wheel bodies and a motor hinge on the left wheel, lets each test fill private fields
 * by reflection, then calls init. Tests step fixed updates or frames and send collision or trigger
 * messages by name, then check flip counting and the perfect run, wagon pushing, star counting,
 * wheel sprite placement, the cargo circle and visibility-driven animation. Every test starts from
 * EngineHost.reset, and Dispose clears the scene-load hook so no callback reaches the next test.
 */
using System.Reflection;
using Assets.Code;
using Assets.Code.Advanced;
using Assets.Code.Cars;
using Assets.Code.Models;
using Assets.Code.Screens;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class CarsTests : System.IDisposable {
  public CarsTests() { EngineHost.reset(); }
  public void Dispose() => EngineHost.onLoadScene = null;

  const BindingFlags all = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
  /// <summary>
  /// The declaring type is passed explicitly because GetField with NonPublic on a subclass does not
  /// find private fields declared on its base classes.
  /// </summary>
  static void set(object o, System.Type t, string field, object value) => t.GetField(field, all).SetValue(o, value);

  /// <summary>
  /// Adds a named child with a Rigidbody2D under the car, keeping its local transform because
  /// worldPositionStays is false.
  /// </summary>
  static Rigidbody2D part(Component car, string name) {
    var b = new GameObject(name).AddComponent<Rigidbody2D>();
    b.transform.SetParent(car.transform, false);
    return b;
  }

  // A car with a body and two wheels, the left one on a motor hinge, set up before init.
  static T car<T>(System.Action<T> setup) where T : BaseCarWithWheels {
    var c = new GameObject("car").AddComponent<T>();
    c.body = c.gameObject.AddComponent<Rigidbody2D>();
    var left = part(c, "wheel left");
    set(c, typeof(BaseCarWithWheels), "_leftWheel", left);
    set(c, typeof(BaseCarWithWheels), "_rightWheel", part(c, "wheel right"));
    left.gameObject.AddComponent<HingeJoint2D>().useMotor = true;
    setup(c);
    c.init(true, F.none<uint>(), F.none<System.Tpl<CarSprites, AudioMixerGroup>>(), new LevelNumber(1));
    return c;
  }

  [Fact]
  public void anAdvancedCarReportsItsFlipsAndLosesThePerfectRunOnAHeadHitWhilePlaying() {
    Rigidbody2D head = null;
    // The head body is captured so collisions can later be sent to its object.
    var c = car<AdvancedCar>(a => set(a, typeof(BaseCarWithWheels), "bikerHead", head = part(a, "head")));
    // Starting at FINISHED makes the first head hit land outside play.
    var state = RxRef.a(PlayScreen.PlayState.FINISHED);
    c.initAdvanced(state);
    // The body turns 0, 90, 180, 270 and back to 0 over the fixed steps, one full turn, which must
    // count as one backflip and no frontflips.
    foreach (var z in new[] { 0, 0, 0, 90, 180, 270, 0 }) {
      c.body.transform.eulerAngles = new Vector3(0, 0, z);
      EngineHost.fixedStep();
    }
    var rock = new Collision2D { rigidbody = new GameObject("rock").AddComponent<Rigidbody2D>() };
    EngineHost.sendMessage(head.gameObject, "OnCollisionEnter2D", rock);
    // The hit while FINISHED leaves the perfect run intact.
    Assert.True(c.perfectRun.value);
    state.value = PlayScreen.PlayState.PLAYING;
    // The same hit while PLAYING clears it, as the false in the completed data shows.
    EngineHost.sendMessage(head.gameObject, "OnCollisionEnter2D", rock);
    var data = c.toLevelCompletedData();
    Assert.Equal((1, 0, false), (data.backflips, data.frontflips, data.perfectRun));
  }

  [Fact]
  public void aTapMakesTheTrainPushItsWagonsFor25Steps() {
    Rigidbody2D wagon = null;
    var train = car<TrainCar>(t => {
      wagon = new GameObject("wagon").AddComponent<Rigidbody2D>();
      set(t, typeof(TrainCar), "wagons", new[] { wagon });
      set(t, typeof(TrainCar), "wagonForce", 10f);
      set(t, typeof(TrainCar), "wagonFullMaxSpeed", 1000f);
      set(t, typeof(TrainCar), "smokeParticles", t.gameObject.AddComponent<ParticleSystem>());
      set(t, typeof(TrainCar), "brakeParticles", t.gameObject.AddComponent<ParticleSystem>());
      set(t, typeof(TrainCar), "wagonSkins", System.Array.CreateInstance(typeof(TrainCar).GetNestedType("WagonSkins", all), 0));
    });
    // One fixed step with accelerate input, then thirty with none: the push must last 25 steps
    // even though 31 run.
    train.setInput(BaseCar.DriveMode.AccelerateForward, 0);
    EngineHost.fixedStep();
    train.setInput(BaseCar.DriveMode.Nothing, 0);
    for (var i = 0; i < 30; i++) EngineHost.fixedStep();
    // A wagon of default mass gains 10 × fixedDeltaTime per pushed step, so 25 steps give 250 ×
    // fixedDeltaTime; with 0.02 that is 5.
    Assert.Equal(25 * 10 * Time.fixedDeltaTime, wagon.velocity.x, 4);
  }

  [Fact]
  public void theCarsBodyEnteringAnAchievementStarCountsItOnce() {
    GameObject star = null;
    PlayTests.playFirstLevel(() => {
      star = new GameObject("Star");
      star.AddComponent<AchievementStar>();
    });
    // The counter comes from the play screen that playFirstLevel built, which includes the star
    // added in its callback.
    var stars = PlayScreen.instance.get.achievementStars;
    var wheel = new GameObject("wheel") { layer = SRLayers.Wheel }.AddComponent<Collider2D>();
    // A wheel-layer collider entering the star does not count.
    EngineHost.sendMessage(star, "OnTriggerEnter2D", wheel);
    Assert.Equal(0, stars.value);
    var body = new GameObject("body") { layer = SRLayers.Body }.AddComponent<Collider2D>();
    EngineHost.sendMessage(star, "OnTriggerEnter2D", body);
    // A second entry by the same body collider must not count again.
    EngineHost.sendMessage(star, "OnTriggerEnter2D", body);
    Assert.Equal(1, stars.value);
  }

  [Fact]
  public void aCarPlacedRotatedKeepsItsWheelSpritesOnTheWheels() {
    WheelSprite sprite = null;
    car<Car>(c => {
      // The car is rotated 30 degrees before init; the wheel sprite sits at the left wheel's local
      // position and must stay within 1e-4 of it after a frame.
      c.transform.rotation = Quaternion.Euler(0, 0, 30);
      c.leftWheel.transform.localPosition = new Vector3(-1, 0, 0);
      c.rightWheel.transform.localPosition = new Vector3(1, 0, 0);
      var sprites = new GameObject("sprites").AddComponent<CarSprites>();
      sprites.transform.SetParent(c.transform, false);
      sprite = new GameObject("wheel sprite").AddComponent<WheelSprite>();
      sprite.transform.SetParent(sprites.transform, false);
      sprite.transform.localPosition = new Vector3(-1, 0, 0);
    });
    EngineHost.frame();
    Assert.True((sprite.transform.localPosition - new Vector3(-1, 0, 0)).magnitude < 1e-4f);
  }

  [Fact]
  public void aCargoCheckerHasItsCargoWhileATaggedColliderIsInItsCircle() {
    var checker = new GameObject("checker").AddComponent<CargoDeliveryChecker>();
    set(checker, typeof(CargoDeliveryChecker), "checkCenter", checker.transform);
    set(checker, typeof(CargoDeliveryChecker), "checkRadius", 2f);
    set(checker, typeof(CargoDeliveryChecker), "cargoTag", "cargo");
    // At (1, 1) the box is about 1.41 from the checker at the origin, inside radius 2; at (5, 0)
    // it is outside. No frame is stepped between a move and the hasCargo read.
    var cargo = new GameObject("box") { tag = "cargo" }.AddComponent<Collider2D>();
    cargo.transform.position = new Vector3(1, 1, 0);
    Assert.True(checker.hasCargo);
    cargo.transform.position = new Vector3(5, 0, 0);
    Assert.False(checker.hasCargo);
  }

  [Fact]
  public void aSpineSkeletonAnimatesOnlyWhileACameraSeesIt() {
    // The camera at z = -10 views the origin, so the skeleton is in view at (0, 0, 0) and far out
    // of view at x = 100.
    new GameObject("camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
    var go = new GameObject("skeleton");
    go.AddComponent<MeshRenderer>();
    go.AddComponent<Assets.Code.Spine.SpineAnimateOnlyVisible>();
    // The animation is not added here; it must already exist once SpineAnimateOnlyVisible is on
    // the object.
    var animation = go.GetComponent<Spine.Unity.SkeletonAnimation>();
    // Two frames follow each move before the enabled flag is checked.
    EngineHost.frames(2);
    Assert.True(animation.enabled);
    go.transform.position = new Vector3(100, 0, 0);
    EngineHost.frames(2);
    Assert.False(animation.enabled);
    go.transform.position = Vector3.zero;
    EngineHost.frames(2);
    Assert.True(animation.enabled);
  }
}
