/*
 * Checks individual level and utility components. Each is built on a bare GameObject, gets its
 * private fields filled by reflection, and is driven with EngineHost frames, fixed steps and sent
 * messages. Several game types are reached only by name through the game assembly, with their
 * methods and properties invoked by reflection. Some tests go through PlayTests.playFirstLevel,
 * which takes a callback that adds extra objects and then leaves the car reachable through
 * PlayScreen.carInstance.
 */
using System.Reflection;
using System.Linq;
using Assets.Code.Utils;
using Code.events;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class LevelComponentsTests {
  public LevelComponentsTests() { EngineHost.reset(); }

  /// <summary>
  /// Includes static and non-public members, so set and call reach private fields and static
  /// methods too.
  /// </summary>
  const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
  static void set(object o, string field, object value) => o.GetType().GetField(field, all).SetValue(o, value);
  /// <summary>
  /// Looks the method up by name alone, so an overloaded name would make GetMethod throw an
  /// ambiguity error.
  /// </summary>
  static object call(object o, string method, params object[] args) => o.GetType().GetMethod(method, all).Invoke(o, args);
  /// <summary>
  /// Resolves a game type by full name from the assembly holding Body2DMove; Assembly.GetType
  /// returns null if the name is absent.
  /// </summary>
  static System.Type game(string name) => typeof(Body2DMove).Assembly.GetType(name);

  static Collider2D collider(string name, int layer) {
    var go = new GameObject(name) { layer = layer };
    return go.AddComponent<Collider2D>();
  }

  /// <summary>
  /// Counts how many times a component fires its code events.
  /// </summary>
  class Counter : CodeEvent {
    public int count;
    public override void onEvent() => count++;
  }

  [Fact]
  public void layerTriggerFiresItsEventsOnce() {
    var trigger = new GameObject("trigger").AddComponent<UnityEventOnTriggerLayer>();
    var counter = trigger.gameObject.AddComponent<Counter>();
    var unityEvents = 0;
    var unityEvent = new UnityEvent();
    unityEvent.AddListener(() => unityEvents++);
    set(trigger, "layerMask", (LayerMask) (1 << 8));
    set(trigger, "codeEvents", new CodeEvent[] { counter });
    set(trigger, "unityEvent", unityEvent);

    // Layer 9 lies outside the mask 1 << 8, which selects only layer 8, so nothing fires.
    EngineHost.sendMessage(trigger.gameObject, "OnTriggerEnter2D", collider("other", 9));
    Assert.Equal(0, counter.count);
    var body = collider("body", 8);
    EngineHost.sendMessage(trigger.gameObject, "OnTriggerEnter2D", body);
    // A second entry by the same layer-8 collider fires neither the code event nor the UnityEvent
    // again.
    EngineHost.sendMessage(trigger.gameObject, "OnTriggerEnter2D", body);
    Assert.Equal((1, 1), (counter.count, unityEvents));
  }

  [Fact]
  public void textBubbleBrakesTheCarToAStopAndClosesOnce() {
    Component bubble = null;
    var closes = 0;
    var onClose = new UnityEvent();
    onClose.AddListener(() => closes++);
    PlayTests.playFirstLevel(() => {
      var go = new GameObject("tutorial");
      // The object stays inactive until its fields are set, because Unity runs a component's Awake
      // only once its object becomes active.
      go.SetActive(false);
      go.AddComponent<Collider2D>();
      bubble = go.AddComponent(game("Assets.Code.Triggers.TextBubbleOnTrigger"));
      var binding = new GameObject("bubble").AddComponent<Code.Utils.TextBubbleBinding>();
      binding.text = binding.gameObject.AddComponent<UnityEngine.UI.Text>();
      binding.text.text = "Hello";
      binding.popupAnim = binding.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>();
      set(bubble, "textBubble", binding);
      set(bubble, "onClose", onClose);
      go.SetActive(true);
    });
    var car = Assets.Code.Screens.PlayScreen.carInstance.get;
    car.body.velocity = new Vector2(10, 0);
    // A layer-8 collider enters the trigger while the car moves at 10; twenty frames later the
    // car's x velocity must be 0.
    EngineHost.sendMessage(bubble.gameObject, "OnTriggerEnter2D", collider("body", 8));
    EngineHost.frames(20);
    Assert.Equal(0, car.body.velocity.x);
    // Closed from outside while the message is still being typed.
    call(bubble, "closePopup");
    // Even with the outside close during typing, onClose fires exactly once over the next 200
    // frames.
    EngineHost.frames(200);
    Assert.Equal(1, closes);
  }

  [Fact]
  public void aTankShotPlaysItsParticles() {
    PlayTests.playFirstLevel(() => {
      var std = Assets.Code.Screens.PlayUI.StandardPlayUI.create(null);
      var ui = new GameObject("TankPlayUI").AddComponent<Assets.Code.Screens.PlayUI.TankPlayUI>();
      // Copies every field declared on PlayUI and StandardPlayUI from a built standard UI into the
      // tank UI, leaving only the fire button and image to add.
      foreach (var t in new[] { typeof(Assets.Code.Screens.PlayUI.PlayUI), typeof(Assets.Code.Screens.PlayUI.StandardPlayUI) })
        foreach (var f in t.GetFields(all | BindingFlags.DeclaredOnly)) f.SetValue(ui, f.GetValue(std));
      set(ui, "fireClick", Assets.Code.Screens.ScreenViews.button(ui.transform, "Fire", "Fire"));
      set(ui, "fireImage", ui.gameObject.AddComponent<UnityEngine.UI.Image>());
      var world = Object.FindObjectOfType<Assets.Code.WorldBinding>();
      // Replacing the world's play UI prefab makes the level build the tank UI with its Fire
      // button.
      world.playUIPrefab = ui;
      var gun = new GameObject("gun").AddComponent<Assets.Code.CarProjectileBinding>();
      // Parenting the gun under the car physics puts its particle system among the car instance's
      // children, where the test later looks it up.
      gun.transform.SetParent(world.carPhysics.transform);
      gun.shotPosition = gun.transform;
      gun.particles = gun.gameObject.AddComponent<ParticleSystem>();
      gun.projectilePrefab = new GameObject("shell").AddComponent<Assets.Code.ProjectileMovement>();
      gun.projectilePrefab.body = gun.projectilePrefab.gameObject.AddComponent<Rigidbody2D>();
      set(gun.projectilePrefab, "projectileImage", gun.projectilePrefab.transform);
    });
    var particles = Assets.Code.Screens.PlayScreen.carInstance.get.GetComponentInChildren<ParticleSystem>();
    UnityEngine.EventSystems.UIHost.tap(UnityEngine.EventSystems.UIHost.find("Fire"));
    Assert.True(particles.isPlaying);
  }

  [Fact]
  public void body2DMoveMovesEachFixedStep() {
    var go = new GameObject("mover");
    var body = go.AddComponent<Rigidbody2D>();
    go.AddComponent<Body2DMove>();
    EngineHost.fixedStep();
    // With no settings changed, one fixed step moves the body 0.02 in x and two steps move it
    // 0.04.
    Assert.Equal(0.02f, body.position.x, 4);
    EngineHost.fixedStep();
    Assert.Equal(0.04f, body.position.x, 4);
  }

  [Fact]
  public void hillTerrainLeapfrogsPastTheCamera() {
    var cam = new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
    cam.transform.position = new Vector3(100, 0, -10);
    var hills = new GameObject("hills");
    hills.AddComponent<HillGeneratorBase>().scale = Vector2.one;
    var terrain = hills.AddComponent<HillTerrain>();
    terrain.generator = hills.GetComponent<HillGeneratorBase>();
    var first = terrain.terrain1 = new GameObject("t1").AddComponent<Ferr2DT_PathTerrain>();
    terrain.terrain2 = new GameObject("t2").AddComponent<Ferr2DT_PathTerrain>();
    EngineHost.frame(0.02f);
    // With the camera at x = 100, the first terrain's path still starts at 0.
    Assert.Equal(0f, first.Path.pathVerts[1].x);

    // Moving the camera to 151 should send the first segment ahead, to span 200 to 300.
    cam.transform.position = new Vector3(151, 0, -10);
    EngineHost.frame(0.02f);
    var verts = first.Path.pathVerts;
    Assert.Equal((200f, 300f), (verts[1].x, verts[verts.Count - 2].x));
    // The mesh is rebuilt to match, with one vertex per path vertex.
    Assert.Equal(verts.Count, first.GetComponent<MeshFilter>().sharedMesh.vertexCount);
    // terrain2 now holds the former first segment: the two swap roles as they leapfrog.
    Assert.Same(first, terrain.terrain2);
  }

  [Fact]
  public void parallaxMovesByTheCameraMoveTimesItsFactor() {
    var cam = new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
    var layer = new GameObject("layer").AddComponent<Parallax>();
    layer.parallaxFactor = 0.5f;
    // The first frame records where the camera starts; a 10-unit move with factor 0.5 then shifts
    // the layer by 5.
    EngineHost.frame();
    cam.transform.position += new Vector3(10, 0, 0);
    EngineHost.frame();
    Assert.Equal(5f, layer.transform.localPosition.x, 4);
  }

  [Fact]
  public void cannonPutsOutTheFireOnce() {
    var fire = collider("fire", 0);
    fire.isTrigger = true;
    var fireComponent = fire.gameObject.AddComponent(game("Assets.Code.Firefighters.FirefighterFire"));
    var extinguished = 0;
    var onExtinguished = new UnityEvent();
    onExtinguished.AddListener(() => extinguished++);
    set(fireComponent, "fireExtinguished", onExtinguished);

    var body = new GameObject("truck").AddComponent<Rigidbody2D>();
    var cannon = new GameObject("cannon").AddComponent(game("Assets.Code.Firefighters.FirefighterCannon"));
    call(cannon, "init", body, true);
    // The fire's trigger reaches the truck's object before the cannon is enabled.
    EngineHost.sendMessage(body.gameObject, "OnTriggerEnter2D", fire);
    call(cannon, "enableCannon", true);
    // After 120 fixed steps the fire has raised its event once and its collider is off, and the
    // cannon no longer has a target.
    for (var i = 0; i < 120; i++) EngineHost.fixedStep();

    Assert.Equal(1, extinguished);
    Assert.False(fire.enabled);
    Assert.False((bool) cannon.GetType().GetProperty("hasTarget").GetValue(cannon));
  }

  [Fact]
  public void setMesh2ColorsPacksTheTwoColours() {
    var mesh = new Mesh { vertices = new Vector3[4] };
    game("Assets.Code.Spine.SpineHelpers").GetMethod("setMesh2Colors")
      .Invoke(null, new object[] { mesh, new Color(1, 0, 0, 1), new Color(0.2f, 0.4f, 0.6f, 1) });
    // The first colour keeps its RGB and takes the second colour's red, 0.2, as alpha; the second
    // colour's green and blue, 0.4 and 0.6, go into uv2 on all four vertices.
    Assert.All(mesh.colors, c => Assert.Equal(new Color(1, 0, 0, 0.2f), c));
    Assert.All(mesh.uv2, uv => Assert.Equal(new Vector2(0.4f, 0.6f), uv));
  }

  [Fact]
  public void poolLendsAReleasedObjectAgain() {
    var made = 0;
    // The factory counts how many objects it makes.
    var pool = GameObjectPool.a(new GameObjectPool.Init<GameObject>("coins", () => new GameObject("coin " + ++made)));
    var coin = pool.borrow();
    // Release deactivates the object; the next borrow returns that same object, active again, and
    // the factory has run only once.
    pool.release(coin);
    Assert.False(coin.activeSelf);
    Assert.Same(coin, pool.borrow());
    Assert.True(coin.activeSelf);
    Assert.Equal(1, made);
  }

  [Fact]
  public void hpLossSkipsOnlyTheListedHitPoints() {
    var effect = new GameObject("effect").AddComponent(game("Assets.MiniScripts.PlayerCarEffects.CarEventOnHpLoss"));
    var counter = effect.gameObject.AddComponent<Counter>();
    set(effect, "notOnHp", new[] { 2, 3 });
    set(effect, "events", new CodeEvent[] { counter });
    // The sequence 5, 4, 2, 3 yields a single event, with 2 and 3 in the notOnHp list.
    foreach (var hp in new uint[] { 5, 4, 2, 3 }) call(effect, "onHpChanged", hp);
    Assert.Equal(1, counter.count);
  }

  [Fact]
  public void atlasTestMakesTheRegionOpaqueOnAWideTexture() {
    var atlas = ScriptableObject.CreateInstance<Spine.Unity.AtlasAsset>();
    // The page texture is 8 wide and 4 high, so the region, half its width and half its height,
    // covers 4 × 2 = 8 pixels.
    var page = new Spine.AtlasPage { rendererObject = new Material((Shader) null) { mainTexture = new Texture2D(8, 4) } };
    // The top half of the left half; v counts from the bottom, as GetAtlas gives it.
    atlas.atlas.regions.Add(new Spine.AtlasRegion { name = "r", page = page, u = 0, u2 = 0.5f, v = 1, v2 = 0.5f });
    var go = new GameObject("atlas test");
    go.SetActive(false);
    var test = go.AddComponent<Assets.Code.Spine.SpineAtlasTest>();
    set(test, "atlasAsset", atlas);
    set(test, "atlasRegion", "r");
    go.SetActive(true);
    var pixels = ((Texture2D) go.GetComponent<MeshRenderer>().sharedMaterial.mainTexture).GetPixels32();
    // Exactly the region's 8 pixels are opaque.
    Assert.Equal(8, pixels.Count(p => p.a == 255));
    // Index 3 + 3 × 8 is x = 3, y = 3, since GetPixels32 starts at the bottom row: the rightmost
    // pixel of the left half in the top row.
    Assert.Equal(255, pixels[3 + 3 * 8].a);
  }

  [Fact]
  public void fogTweensBackToItsStartingDensity() {
    var fog = (MonoBehaviour) new GameObject("fog").AddComponent(game("Assets.MiniScripts.Util.TweenFogDensity"));
    set(fog, "density", 0.5f);
    // A frame runs before the first tween.
    EngineHost.frame();
    call(fog, "StartTween", 0.1f);
    EngineHost.frames(10);
    // StartTween over 0.1 s reaches the density field's 0.5 within ten frames, and
    // StartReverseTween then returns to 0.01, the fog density before the first tween.
    Assert.Equal(0.5f, RenderSettings.fogDensity);
    call(fog, "StartReverseTween", 0.1f);
    EngineHost.frames(10);
    Assert.Equal(0.01f, RenderSettings.fogDensity);
  }

  [Fact]
  public void randomSelectRemovesPastAnEmptySlot() {
    var select = new GameObject("select").AddComponent<RandomSelectObject>();
    // A null slot sits ahead of a: removing a must pass the null and leave only it.
    select.objects = new[] { null, new GameObject("a") };
    select.RemoveElement("a");
    Assert.Equal(new GameObject[] { null }, select.objects);
  }

  [Fact]
  public void animatedObjectsOfTwoMaterialsBothAnimate() {
    // Two separate materials with one animated renderer each; after a frame both have their
    // texture scale set to 0.25 by 0.25.
    var materials = new[] { new Material((Shader) null), new Material((Shader) null) };
    var renderers = materials.Select(m => {
      var r = new GameObject("animated").AddComponent<MeshRenderer>();
      r.sharedMaterial = m;
      r.gameObject.AddComponent<Animated>();
      return r;
    }).ToArray();
    EngineHost.frame();
    Assert.All(renderers, r => Assert.Equal(new Vector2(0.25f, 0.25f), r.sharedMaterial.mainTextureScale));
  }

  [Fact]
  public void hillGeneratorWithoutCoinsStarts() {
    // Every field keeps its default and no assertion follows, so the test only checks that the
    // frame completes.
    new GameObject("hill").AddComponent<HillGenerator>();
    EngineHost.frame(); // Start returns: with the coin fields left zero it looped for ever.
  }

  [Fact]
  public void moveTowardsDeceleratesWithAccelarationLeftZero() {
    var go = new GameObject("towards");
    go.SetActive(false);
    var move = go.AddComponent<Assets.MiniScripts.MagicForfest.MoveTowardsAnimation>();
    set(move, "moveTo", new GameObject("target") { transform = { position = new Vector3(10, 0, 0) } }.transform);
    set(move, "useDeceleration", true);
    set(move, "startingSpeed", 60f);
    set(move, "deceleration", 6f);
    // Starting speed 60 and deceleration 6, with no acceleration value set: the single frame must
    // move the object 0.9 along x toward the target at 10.
    go.SetActive(true);
    EngineHost.frame();
    Assert.Equal(0.9f, go.transform.position.x, 4);
  }

  [Fact]
  public void loopingPathKeepsItsPaceLapAfterLap() {
    var go = new GameObject("path");
    go.SetActive(false);
    var move = go.AddComponent<Assets.MiniScripts.MagicForfest.MovePathAnimation>();
    var far = new GameObject("far").transform;
    far.position = new Vector3(100, 0, 0);
    set(move, "Path", new[] { new GameObject("near").transform, far });
    set(move, "accelerate", true);
    go.SetActive(true);
    // After 2000 frames on the 100-unit looping path, the object still moves between 0.001 and 2
    // units in one frame.
    EngineHost.frames(2000);
    var x = go.transform.position.x;
    EngineHost.frame();
    Assert.InRange(System.Math.Abs(go.transform.position.x - x), 0.001f, 2f);
  }
}
