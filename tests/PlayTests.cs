using System.Linq;
using System.Collections.Immutable;
using System.Reflection;
using Assets.Code;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.Screens;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.PlayUI;
using com.beltelor.ObroVia.unity_serialization;
using DG.Tweening;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.ScreenElements;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
using UnityEngine.EventSystems;
using Assets.Code.Configuration;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class PlayTests : System.IDisposable {
  public PlayTests() { EngineHost.reset(); }
  public void Dispose() => EngineHost.onLoadScene = null;

  const BindingFlags all = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
  /// <summary>
  /// GetField finds non-public fields only on the given type, so callers pass the type that
  /// declares the field. For example, they pass the generic UnityOption base for _value, not the
  /// derived option class.
  /// </summary>
  static void set(object o, System.Type t, string field, object value) => t.GetField(field, all).SetValue(o, value);

  // A copy of the first scene's car (a body with two wheels, the left one on a motor joint), started.
  internal static Car car(out WheelJoint2D joint) {
    // Instantiated so that every change a test makes lands on the copy, not on the scene's
    // template.
    var c = Object.Instantiate(FirstScene.carPhysics());
    joint = c.GetComponentInChildren<WheelJoint2D>();
    c.init(true, F.none<uint>(), F.none<System.Tpl<CarSprites, AudioMixerGroup>>(), new LevelNumber(1));
    return c;
  }

  [Fact]
  public void accelerateForwardFromRestDrivesTheMotorsAndPushes() {
    var c = car(out var joint);
    c.setInput(BaseCar.DriveMode.AccelerateForward, 0);
    EngineHost.fixedStep();
    // Forward drive sets the wheel motor to the negated wheel speed. One fixed step of push leaves
    // a velocity along x of forceRight times the step duration.
    Assert.Equal(-c.wheelSpeed, joint.motor.motorSpeed);
    Assert.True(joint.useMotor);
    Assert.Equal(new Vector2(c.forceRight * Time.fixedDeltaTime, 0), c.body.velocity);
    Assert.True(c.startedDriving);
  }

  [Fact]
  public void aBackflipPlaysItsTrickAnimation() {
    var c = car(out _);
    var ui = StandardPlayUI.create(null);
    var anim = new GameObject("BackFlip").AddComponent<BackflipEffectBinding>();
    anim.iconAnim = anim.textGraphic = anim.gameObject.AddComponent<DOTweenAnimation>();
    anim.gameObject.SetActive(false);
    // An option is filled by setting isSome and writing its value into the field declared on
    // UnityOption<T>.
    var tricks = new TricksBindingOption { isSome = true };
    set(tricks, typeof(UnityOption<TricksBinding>), "_value",
      new TricksBinding { container = anim.gameObject, backFlipAnim = anim, frontFlipAnim = anim, wheelieAnim = anim.iconAnim });
    set(ui, typeof(PlayUI), "tricksBindingOpt", tricks);
    var panel = new GameObject("PausePanel").AddComponent<PausePanelBinding>();
    panel.restart = panel.home = panel.resume = panel.gameObject.AddComponent<com.beltelor.LORVARELLib.Components.UIClickForwarder>();
    var style = new UnityOptionGraphicStyle { isSome = true };
    set(style, typeof(UnityOption<com.beltelor.LORVARELLib.Utilities.GraphicStyle>), "_value", new com.beltelor.LORVARELLib.Utilities.GraphicStyle());
    new PlayUI.Init(ui, c, style, panel);
    // Three steps at rest, then a quarter turn per step back to 0. That makes one full rotation,
    // which must activate the backflip animation object.
    foreach (var z in new[] { 0, 0, 0, 90, 180, 270, 0 }) {
      c.body.transform.eulerAngles = new Vector3(0, 0, z);
      EngineHost.fixedStep();
    }
    Assert.True(anim.gameObject.activeSelf);
  }

  [Fact]
  public void theStandardBackButtonDrivesBackwardWhileHeldAndTheWorldTintsTheTiltButtons() {
    var ui = StandardPlayUI.create(null);
    var back = new GameObject("Back").AddComponent<BackButton>();
    back.button = back.gameObject.AddComponent<com.beltelor.LORVARELLib.Components.UIDownUp>();
    var opt = new BackButtonBindingOption { isSome = true };
    set(opt, typeof(UnityOption<BackButtonBinding>), "_value", new BackButtonBinding { backButton = back });
    set(ui, typeof(StandardPlayUI), "backButtonOpt", opt);
    var tilt = new GameObject("Tilt").AddComponent<DualButtonModule>();
    // Field names are built from the side, giving leftButton, leftImage, rightButton and
    // rightImage.
    foreach (var side in new[] { "left", "right" }) {
      var b = new GameObject(side).AddComponent<UnityEngine.UI.Image>();
      set(tilt, typeof(DualButtonModule), side + "Button", b.gameObject.AddComponent<com.beltelor.LORVARELLib.Components.UIDownUp>());
      set(tilt, typeof(DualButtonModule), side + "Image", b);
    }
    var tiltOpt = new DualButtonOption { isSome = true };
    set(tiltOpt, typeof(UnityOption<DualButtonModule>), "_value", tilt);
    set(ui, typeof(StandardPlayUI), "tiltButtons", tiltOpt);
    var world = new GameObject("World").AddComponent<WorldBinding>();
    world.tiltControlsColor = Color.red;
    var panel = new GameObject("PausePanel").AddComponent<PausePanelBinding>();
    panel.restart = panel.home = panel.resume = panel.gameObject.AddComponent<com.beltelor.LORVARELLib.Components.UIClickForwarder>();
    var init = new StandardPlayUI.Init(ui, new StandardPlayUI.StandardPlayUIConstructorParams(
      world, RxVal.a(false), F.none<IRxVal<uint>>(), car(out _), new UnityOptionGraphicStyle(), panel));
    // The world's tilt colour must already be on both tilt images once Init is constructed.
    Assert.Equal(Color.red, tilt.leftImage.color);
    Assert.Equal(Color.red, tilt.rightImage.color);
    // Holding the back button drives backward, and releasing it returns to no input. The handlers
    // are called directly with null event data.
    back.button.OnPointerDown(null);
    Assert.Equal(BaseCar.DriveMode.AccelerateBackward, init.carInput.driveMode);
    back.button.OnPointerUp(null);
    Assert.Equal(BaseCar.DriveMode.Nothing, init.carInput.driveMode);
  }

  [Fact]
  public void theRCTurboRunsTheCarsTurboParticlesForItsDuration() {
    var c = car(out _);
    var go = new GameObject("Turbo");
    // Kept inactive while components and fields are set, so Unity runs their Awake only on
    // activation under the car, after particles is assigned.
    go.SetActive(false);
    var turbo = go.AddComponent<RCTurboParticles>();
    var ps = go.AddComponent<ParticleSystem>();
    set(turbo, typeof(RCTurboParticles), "particles", new[] { ps });
    go.transform.SetParent(c.transform);
    go.SetActive(true);
    var std = StandardPlayUI.create(null);
    var ui = std.gameObject.AddComponent<RCPlayUI>();
    // Copies every field declared on PlayUI and StandardPlayUI from the created standard UI into
    // the new component, so the RC UI starts with the same bindings.
    foreach (var t in new[] { typeof(PlayUI), typeof(StandardPlayUI) })
      foreach (var f in t.GetFields(all | BindingFlags.DeclaredOnly)) f.SetValue(ui, f.GetValue(std));
    var button = ui.gameObject.AddComponent<com.beltelor.LORVARELLib.Components.UIClickForwarder>();
    set(ui, typeof(RCPlayUI), "turbo", button);
    set(ui, typeof(RCPlayUI), "turboDuration", 1f);
    set(ui, typeof(RCPlayUI), "turboParameters", new RCPlayUI.CarSpeedParameters(c));
    set(ui, typeof(RCPlayUI), "turboImage", ui.gameObject.AddComponent<UnityEngine.UI.Image>());
    var counter = typeof(RCPlayUI).GetField("finishCounter", all);
    // The counter's type is read from the field, and a component of that type is added and stored.
    counter.SetValue(ui, ui.gameObject.AddComponent(counter.FieldType));
    var panel = new GameObject("PausePanel").AddComponent<PausePanelBinding>();
    panel.restart = panel.home = panel.resume = panel.gameObject.AddComponent<com.beltelor.LORVARELLib.Components.UIClickForwarder>();
    new RCPlayUI.Init(ui, new StandardPlayUI.StandardPlayUIConstructorParams(
      null, RxVal.a(false), F.none<IRxVal<uint>>(), c, new UnityOptionGraphicStyle(), panel));
    // Emission is off until the turbo button is clicked. With a turbo duration of 1, it is
    // expected off again 70 frames later.
    Assert.False(ps.emission.enabled);
    button.OnPointerClick(null);
    Assert.True(ps.emission.enabled);
    EngineHost.frames(70);
    Assert.False(ps.emission.enabled);
  }

  [Fact]
  public void aCarLyingOnItsRoofLosesAfterTheDelay() {
    var c = car(out _);
    c.body.transform.eulerAngles = new Vector3(0, 0, 180);
    // 190 fixed steps upside down, with a contact on every step, are not enough to lose. Twenty
    // more are, so the delay ends somewhere between the 191st and the 210th step.
    for (var i = 0; i < 190; i++) {
      EngineHost.sendMessage(c.gameObject, "OnCollisionStay2D", new Collision2D());
      EngineHost.fixedStep();
    }
    Assert.False(c.lost);
    for (var i = 0; i < 20; i++) {
      EngineHost.sendMessage(c.gameObject, "OnCollisionStay2D", new Collision2D());
      EngineHost.fixedStep();
    }
    Assert.True(c.lost);
  }

  [Fact]
  public void aFullTurnInTheAirIsABackflipAndAGroundTouchLandsTheCar() {
    var c = car(out _);
    var flips = 0;
    // Adds the count in each emitted pair only when the pair's first item is true.
    c.flipPerformed.subscribe(t => { if (t._1) flips += t._2; });
    foreach (var z in new[] { 0, 0, 0, 90, 180, 270, 0 }) {
      c.body.transform.eulerAngles = new Vector3(0, 0, z);
      EngineHost.fixedStep();
    }
    Assert.Equal(1, c.backflips.value);
    Assert.Equal(1, flips);
    Assert.True(c.wheelsInAir);

    // A collision on one wheel is enough to mark the car as back on the ground.
    EngineHost.sendMessage(c.leftWheel.gameObject, "OnCollisionEnter2D", new Collision2D());
    EngineHost.fixedStep();
    Assert.False(c.wheelsInAir);
  }

  [Fact]
  public void fuelRefillsOneUnitPerWaitSinceTheLastRefill() {
    // Fuel is 3 of 5, last refilled 150 s ago, with a 60 s wait per unit. Two full waits have
    // passed, so after some frames fuel reads 3 + 2 = 5.
    PrefVal.player.integer("advanced|fuel", 5).value = 3;
    PrefVal.player.dateTime("advanced|lastRefill", System.DateTime.Now).value = System.DateTime.Now.AddSeconds(-150);
    var model = new AdvancedGameModel(new AdvancedSettings(5, Duration.fromSeconds(60), false), null);
    EngineHost.frames(70);
    Assert.Equal(5, model.currentFuel.value);
  }

  /// <summary>
  /// Always reports not purchased and no store details.
  /// </summary>
  class Purchase : IPrefStoredPurchase {
    public string sku { get; set; }
    public IRxVal<bool> everBeenPurchased => RxVal.a(false);
    public IRxVal<Option<LORVARELSku>> details => RxVal.a(F.none<LORVARELSku>());
  }

  // No billing on this device: every purchase stays unpaid.
  class Store : ITLPIAB {
    public IPrefStoredPurchase getPurchase(string sku) => new Purchase { sku = sku };
    public Future<Option<ITLPSupportedIAB>> billingSupported => Future.successful(F.none<ITLPSupportedIAB>());
  }

  /// <summary>
  /// Shared by every playFirstLevel run. Its hits are cleared at each start and read by tests
  /// afterwards.
  /// </summary>
  static readonly GoogleAnalytics.RecordingGAClient ga = new GoogleAnalytics.RecordingGAClient();

  // The menus of one world with one car, clicked through to its first level.
  internal static ScreensInitPart playFirstLevel(System.Action inLevel = null, LORVARELAds ads = null) {
    ga.hits.Clear();
    var kept = new GameObject("Kept");
    // Kept across scene loads, so the data, canvas, world and car template survive when the level
    // scene is loaded.
    Object.DontDestroyOnLoad(kept);
    var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
    canvas.transform.SetParent(kept.transform);
    var data = kept.AddComponent<DataForGameType>();
    data.gameIAPs = new GameIAPs();
    var world = new GameObject("DESERT").AddComponent<WorldBinding>();
    world.transform.SetParent(kept.transform);
    world.iapData = new IAP { androidSku = "desert" };
    world.levelsFromBlocks = new WorldBinding.LevelsFromBlocksOpt();
    set(world, typeof(WorldBinding), "_playerStartingHp", new com.beltelor.ObroVia.unity_serialization.UnityOptionInt());
    world.carSelectScreenPrefab = CarSelectScreenFKR.create(4);
    world.carPhysics = car(out _);
    world.carPhysics.transform.SetParent(kept.transform);
    data.worlds = new[] { world };
    var store = new Store();
    var sprites = new GameObject("Sprites").AddComponent<CarSprites>();
    sprites.iapData = new IAP { androidSku = "car" };
    sprites.transform.SetParent(kept.transform);
    var carModel = CarsSkinModel.a(store, sprites);
    // Unlocked temporarily because this store reports no billing, so the car and the world are
    // selectable without a purchase.
    carModel.unlockTemporary();
    var worlds = ImmutableArray.Create(
      new WorldModel(store, world, ImmutableArray.Create(carModel), ImmutableArray<CarsSkinModel>.Empty, new RecordingAnalytics())
    );
    worlds[0].unlockTemporary();
    var part = new ScreensInitPart(new ScreensInitPartArgs(
      data, worlds, RxRef.a(worlds[0]), F.none<GameCoinsModel>(), F.none<AdvancedGameModel>(),
      null, com.beltelor.ObroVia.Analytics.CyteRoImpl.create(ga, new Flurry.FlurryAgentStandIn(), com.beltelor.LORVARELLib.Logger.Log.defaultLogger),
      ads == null ? Future.unfulfilled<LORVARELAds>() : Future.successful(ads), store, GameFlavor.FKRs, canvas.transform
    ), ImmutableList<IScreen>.Empty);
    part.init(null, null);
    part.sc.changeScreen(part.screens.start);
    // Each scene load builds a minimal level with its finish at x = 50. It then runs the caller's
    // hook, so the hook can change the level before play.
    EngineHost.onLoadScene = name => { Level.createMinimal(finishX: 50); inLevel?.Invoke(); };
    // Taps Play, the first world, its first level button and the first car, in the order the menus
    // appear.
    UIHost.tap(UIHost.find("Play"));
    UIHost.tap(UIHost.find("World1"));
    UIHost.tap(part.screens.levelSelect.value.gameObject.GetComponentInChildren<LevelButton>().gameObject);
    UIHost.tap(UIHost.find("Car1"));
    EngineHost.frame();
    return part;
  }

  [Fact]
  public void goDrivesTheChosenCarPauseStopsTimeAndTheFinishOpensTheLevelFinishedScreen() {
    var part = playFirstLevel();
    Assert.Equal(ScreensEnum.Play, part.sc.active.value.screenType);
    var car = PlayScreen.carInstance.get;
    // Space held for two frames, then one physics step, must have moved the car forward.
    EngineHost.key(KeyCode.Space, true);
    EngineHost.frames(2);
    EngineHost.fixedStep();
    Assert.True(car.body.velocity.x > 0);

    UIHost.tap(UIHost.find("Pause"));
    // Pausing stops time, and Resume restores the scale to 1.
    Assert.Equal(0, Time.timeScale);
    Assert.True(UIHost.find("PausePanel").activeSelf);
    UIHost.tap(UIHost.find("Resume"));
    Assert.Equal(1, Time.timeScale);

    // Placed past the finish at x = 50. On the next frame this completes level 1 and opens the
    // finished screen.
    car.body.position = new Vector2(60, 0);
    EngineHost.frame();
    Assert.Equal(ScreensEnum.LevelFinished, part.sc.active.value.screenType);
    Assert.Equal(1, PlayScreen.instance.get.world.levelsCompleted.value);
    // The first two level events must be a start followed by a win.
    Assert.Equal(new[] { ("level_started", "Started"), ("level_finished", "Won") },
      ga.hits.OfType<com.beltelor.GoogleAnalytics.GAEvent>().Where(e => e.eventName.StartsWith("level_")).Select(e => (e.eventName, e.category)).Take(2));

    UIHost.tap(UIHost.find("Next"));
    EngineHost.frame();
    // Next loads the following level, whose id is 1.
    Assert.Equal(1, PlayScreen.instance.get.levelId.id);
    Assert.Equal(ScreensEnum.Play, part.sc.active.value.screenType);
  }

  [Fact]
  public void aLevelTakesItsWorldsGravityAndCarDepth() {
    playFirstLevel(() => {
      var world = Object.FindObjectOfType<WorldBinding>();
      world.gravity = -5;
      world.carZ = 2;
    });
    // Gravity becomes (0, world gravity), and the car's z comes from carZ.
    Assert.Equal(new Vector2(0, -5), Physics2D.gravity);
    Assert.Equal(2, PlayScreen.carInstance.get.transform.position.z);
  }

  [Fact]
  public void thePlayControlsMoveUpWhileABannerShows() {
    var ads = new ScreensRestTestsLevelFinish.Ads();
    playFirstLevel(ads: ads);
    var controls = PlayScreen.instance.get.playUI.backing.transform;
    var y = controls.localPosition.y;
    ads.banner.value = F.some(AdNetwork.AdMob);
    // Showing a banner raises the play controls by 75 units.
    Assert.Equal(y + 75, controls.localPosition.y);
  }

  [Fact]
  public void anAdvancedWinShowsItsNewStarsAndAddsThemToTheWorldsTotal() {
    var server = new ConfigService.ConfigServer();
    // A real config server on a free port, stopped in finally even if an assertion fails.
    FirstScene.pointConfigsAt(server.start(RemoteConfigTests.freePort()));
    try {
      FirstScene.build(advanced: true);
      for (var i = 0; i < 600 && !UIHost.find("Play"); i++) {
        EngineHost.frame();
        System.Threading.Thread.Sleep(5);
      }
      foreach (var name in new[] { "Play", "World1", "LevelButtonTemplate(Clone)", "Car1" }) UIHost.tap(UIHost.find(name));
      // Tilting the device right steers as the right tilt button does, and the two add up.
      EngineHost.frame();
      Settings.accelerometerControls.value = true;
      EngineHost.acceleration = new Vector3(0.25f, 0, 0);
      EngineHost.key(KeyCode.RightArrow, true);
      EngineHost.frame();
      // With the tilt option on, 0.25 of sideways acceleration plus the held right arrow give
      // -1.5.
      Assert.Equal(-1.5f, PlayScreen.instance.get.playUI.carInput.tilt);
      EngineHost.key(KeyCode.RightArrow, false);
      Settings.accelerometerControls.value = false;
      (float, float, float) stars() => (UIHost.find("star1").transform.localScale.x,
        UIHost.find("star2").transform.localScale.x, UIHost.find("star3").transform.localScale.x);
      // Level 1's goals: finish within 0:30, two backflips.
      void win(int backflips) {
        EngineHost.frame();
        var level = PlayScreen.instance.get;
        for (var i = 0; i < backflips; i++)
          foreach (var z in new[] { 0, 0, 0, 90, 180, 270, 0 }) {
            level.car.body.transform.eulerAngles = new Vector3(0, 0, z);
            EngineHost.fixedStep();
          }
        // Jumping to x = 120 ends the level on the next frame.
        level.car.body.position = new Vector2(120, 0);
        EngineHost.frame();
      }
      win(0);
      // The stars start at zero scale and reach full size only after their animation frames.
      Assert.Equal((0f, 0f, 0f), stars());
      EngineHost.frames(70);
      Assert.Equal((1f, 1f, 0f), stars());
      // A plain win inside the time goal earns two stars, giving the world a total of 2.
      Assert.Equal(2, PlayScreen.instance.get.world.totalStars.value);

      UIHost.tap(UIHost.find("_restart"));
      win(2);
      Assert.Equal((1f, 1f, 0f), stars());
      EngineHost.frames(70);
      Assert.Equal((1f, 1f, 1f), stars());
      // The replay with two backflips reveals only the missing third star. The world total rises
      // by one, to 3, not by three.
      Assert.Equal(3, PlayScreen.instance.get.world.totalStars.value);
    }
    finally { server.stop(); }
  }

  class SpyFinishScreen : LevelFinishedScreenBase {
    /// <summary>
    /// Static so the test can read what the finish screen was given after the level ends.
    /// </summary>
    public static LevelCompletedData data;
    public override Init createScreen(
      IObserver<ScreenEvent> e, WorldModel w, IGameSpecificConfig c, CyteRo a, Option<GameCoinsModel> coins
    ) => new Spy { go = gameObject };
    class Spy : Init {
      public GameObject go;
      public override GameObject gameObject => go;
      public override IObservable<Unit> restart => Observable<Unit>.empty;
      public override IObservable<Unit> next => Observable<Unit>.empty;
      /// <summary>
      /// Records the completion data handed over when the screen is prepared.
      /// </summary>
      public override void prepareForShowing(LevelId l, LevelCompletedData d, Option<AdvancedLevelResult> r, bool f) => data = d;
    }
  }

  [Fact]
  public void aCargoCheckerThatLostItsCargoScalesTheCoinsOfTheFinish() {
    playFirstLevel(() => {
      var checker = new GameObject("Cargo").AddComponent<CargoDeliveryChecker>();
      set(checker, typeof(CargoDeliveryChecker), "checkCenter", checker.transform);
    });
    var level = PlayScreen.instance.get;
    // Swapped in before finishing so that the spy screen receives the completion data.
    level.world.binding.finishScreenPrefab = new GameObject("Spy").AddComponent<SpyFinishScreen>();
    level.car.body.position = new Vector2(60, 0);
    EngineHost.frame();
    // A cargo checker created at scene load, with its check point on itself, scales the finish
    // coins by 0.1. getOrElse(1f) would yield 1 if no multiplier were set.
    Assert.Equal(0.1f, SpyFinishScreen.data.coinMultiplier.getOrElse(1f));
  }
}
