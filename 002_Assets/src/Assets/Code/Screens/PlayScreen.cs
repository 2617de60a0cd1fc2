/*
 * Runs a level from request to result. A play request, from the screens part's play stream or from
 * a restart or next button, spends fuel in an advanced game, disposes any running level, stores
 * the level and car as pending and loads the level's scene. The scene-loaded handler then builds a
 * LevelInit and switches to this screen. LevelInit spawns the car, picks the play UI, and drives
 * input, timing, sound and camera each frame until the car passes the finish or is lost. Its
 * finish goes to Init.finished, which keeps one finish screen per world. The static instance holds
 * the running level and is cleared only by that level's dispose.
 */
using System.Linq;
using System;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Sounds;
using Assets.MiniScripts.CodeEvents;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Assets.Code.Screens {
  using com.beltelor.LORVARELLib.Reactive;

  /// <summary>
  /// Playing a level: the chosen level's scene is loaded, the chosen car is put at its start and
  /// driven from the play UI until it finishes or loses; then the level finished screen shows.
  /// </summary>
  public class PlayScreen {
    /// <summary>
    /// A level starts PLAYING and moves once, to FINISHED on a win or to LOST, and never goes back.
    /// </summary>
    public enum PlayState { PLAYING, FINISHED, LOST }

    /// <summary>
    /// The drive mode and tilt that the play UI hands to the car each frame while playing.
    /// </summary>
    public struct CarInput {
      public readonly BaseCar.DriveMode driveMode;
      public readonly float tilt;

      public CarInput(BaseCar.DriveMode driveMode, float tilt) {
        this.driveMode = driveMode;
        this.tilt = tilt;
      }
    }

    /// <summary>The level being played, if any.</summary>
    public static Option<Init.LevelInit> instance { get; private set; }
    /// <summary>
    /// Empty whenever no level is running.
    /// </summary>
    public static Option<BaseCar> carInstance => instance.map(l => l.car);

    public class Init : DefaultScreen, IUsableScreen {
      readonly ScreensInitPart screens;
      readonly ScreensInitPartArgs args;
      /// <summary>
      /// The level and car waiting for their scene: play sets this just before the load, and the
      /// next sceneLoaded consumes it.
      /// </summary>
      Option<Tpl<LevelId, Option<CarSprites>>> pending;
      /// <summary>
      /// One finish screen is kept and reused as long as levels stay in the same world.
      /// </summary>
      LevelFinishedScreenBase.Init finishScreen;
      WorldModel finishScreenWorld;
      /// <summary>
      /// Restart and next read this at click time, so they act on the most recently finished level.
      /// </summary>
      LevelInit lastFinished;
      /// <summary>The car of the next play from the finish screen: the last level's, or a won car picked to play.</summary>
      Option<CarSprites> nextCarSprites;

      public Init(ScreensInitPart screens, ScreensInitPartArgs args) : base(ScreensEnum.Play, null) {
        this.screens = screens;
        this.args = args;
        screens.play.subscribe(t => play(t._1, t._2));
        // This runs on every scene load, but only a load with a pending request starts a level;
        // pending is cleared either way, so a later unrelated load starts nothing.
        SceneManager.sceneLoaded += (scene, mode) => {
          foreach (var p in pending) startLevel(p._1, p._2);
          pending = Option<Tpl<LevelId, Option<CarSprites>>>.None;
        };
        screens.screenEvents.subscribe(e => {
          // Home from any screen disposes the running level, taking its car and UI away.
          if (e is ScreenEventHomeClicked) foreach (var l in instance) l.dispose();
        });
      }

      static PausePanelBinding createPausePanel(Transform parent) {
        var p = ScreenViews.panel("PausePanel", parent).AddComponent<PausePanelBinding>();
        p.resume = ScreenViews.button(p.transform, "Resume", "Resume");
        p.restart = ScreenViews.button(p.transform, "Restart", "Restart");
        p.home = ScreenViews.button(p.transform, "Home", "Home");
        return p;
      }

      public override GameObject gameObject => instance.fold((GameObject) null, l => l.playUI.backing.gameObject);
      public override void onBecomeActive() {}
      public override bool backButtonEnabled(GameFlavor flavor) => false;
      /// <summary>Back pauses through the play UI instead of leaving the level.</summary>
      public override bool handleBack() => true;
      public override bool onLeaveTo(IUsableScreen newScreen) {
        // Leaving only hides the play UI; the level and its per-frame work go on until it is
        // disposed.
        foreach (var l in instance) l.playUI.backing.gameObject.SetActive(false);
        return false;
      }

      /// <summary>Loads the level's scene; an advanced game spends one fuel, and none left plays nothing.</summary>
      public void play(LevelId level, Option<CarSprites> carSprites) {
        foreach (var advanced in args.advanced) {
          // An empty tank returns before anything changes: the running level stays and no scene
          // loads.
          if (advanced.currentFuel.value <= 0) return;
          advanced.useFuel();
        }
        // The old car, UI and pause panel are destroyed before the load starts.
        foreach (var l in instance) l.dispose();
        // Set before LoadScene so that the sceneLoaded handler finds it.
        pending = F.some(F.t(level, carSprites));
        SceneManager.LoadScene(args.selectedWorld.value.binding.getLevelLabel((LevelNumber) level));
      }

      void startLevel(LevelId levelId, Option<CarSprites> carSprites) {
        var level = Object.FindObjectOfType<Level>();
        // Without a Level in the loaded scene, nothing is built and the screen does not change;
        // only the error is logged.
        if (!level) {
          if (Log.isError) Log.error($"No {nameof(Level)} in scene {SceneManager.GetActiveScene().name}");
          return;
        }
        instance = F.some(new LevelInit(this, level, args.selectedWorld.value, levelId, carSprites));
        // instance is set before the change, so the screen's gameObject already resolves to the
        // new play UI.
        screens.sc.changeScreen(this);
      }

      void finished(LevelInit level, LevelCompletedData data, Option<AdvancedLevelResult> advancedResult) {
        var world = level.world;
        // The last level of the last world won: the more-games module's finished all levels screen.
        if (data.won && world == args.worlds[args.worlds.Length - 1] && level.levelId.id + 1 == world.binding.numberOfLevels)
          foreach (var m in screens.moreGames) {
            screens.sc.changeScreen(m.finishedAllLevels);
            return;
          }
        // The finish screen is rebuilt only for the first finish or a change of world; the old one
        // is destroyed, and the world's prefab is used when set, otherwise the plain view is
        // built.
        if (finishScreen == null || finishScreenWorld != world) {
          if (finishScreen != null) Object.Destroy(finishScreen.gameObject);
          var prefab = world.binding.finishScreenPrefab;
          var backing = prefab ? Object.Instantiate(prefab, args.canvas) : LevelFinishedScreen.create(args.canvas);
          finishScreen = backing.createScreen(screens.screenEvents, world, args.gameConfig, args.analytics, args.coins);
          finishScreenWorld = world;
          // A finish screen built on LevelFinishedScreen.Init, the advanced one included, gets the
          // ads and can pick a won car for the next play.
          if (finishScreen is LevelFinishedScreen.Init withAds) {
            withAds.ads = args.ads;
            withAds.selectNewCar.subscribe(car => nextCarSprites = F.some(car.prefab));
          }
          // These are subscribed once per finish screen and read lastFinished and nextCarSprites
          // when clicked; next plays the level with the following id.
          finishScreen.restart.subscribe(_ => play(lastFinished.levelId, nextCarSprites));
          finishScreen.next.subscribe(_ => play(new LevelId(lastFinished.levelId.id + 1), nextCarSprites));
        }
        lastFinished = level;
        // Each finish resets the next car to the one just played, so a car picked on an earlier
        // finish does not carry over.
        nextCarSprites = level.carSprites;
        // firstTime is true whenever the stored win count for this level equals one; on a win,
        // finish has already raised that count.
        finishScreen.prepareForShowing(level.levelId, data, advancedResult, data.finishedTimes.value == 1);
        screens.sc.changeScreen(finishScreen);
      }

      /// <summary>The level being played: its car, play UI, camera and end.</summary>
      public class LevelInit {
        public readonly Init screen;
        public readonly Level level;
        public readonly WorldModel world;
        public readonly LevelId levelId;
        public readonly Option<CarSprites> carSprites;
        public readonly BaseCar car;
        public readonly PlayUI.PlayUI.Init playUI;
        readonly IRxRef<PlayState> _state = RxRef.a(PlayState.PLAYING);
        public IRxVal<PlayState> state => _state;
        /// <summary>
        /// Raised once for each achievement star the car's body enters; the special star needs at
        /// least one.
        /// </summary>
        readonly IRxRef<int> _achievementStars = RxRef.a(0);
        public IRxVal<int> achievementStars => _achievementStars;
        public float levelPlayTime { get; private set; }
        readonly string levelLabel;
        /// <summary>
        /// Counts every start of this level, restarts included, under a key made of the world
        /// prefix and the level id.
        /// </summary>
        readonly PrefVal<int> tries;
        /// <summary>
        /// The frame count at construction, used for the average frame rate reported on finish.
        /// </summary>
        readonly int startFrame = Time.frameCount;
        /// <summary>
        /// Seconds of shake left and the shake's radius; both are set from outside, and
        /// updateCamera counts the seconds down.
        /// </summary>
        public float customShakeSeconds, customShakeMagnitude;
        readonly CameraChaseController chase = new CameraChaseController();
        bool disposed;
        readonly PausePanelBinding pausePanel;
        /// <summary>
        /// cameraOffset is the offset in use; customCameraOffset moves it from offsetFrom to
        /// offsetTo over offsetDuration, starting at offsetStart.
        /// </summary>
        Vector3 cameraOffset, offsetFrom, offsetTo;
        float offsetStart, offsetDuration, maxSpeed;
        readonly ContinuousSoundPlayer driveSound;
        ContinuousSoundInfo driveSoundInfo;

        public LevelInit(Init screen, Level level, WorldModel world, LevelId levelId, Option<CarSprites> carSprites) {
          this.screen = screen;
          this.level = level;
          this.world = world;
          this.levelId = levelId;
          this.carSprites = carSprites;
          var binding = world.binding;
          var levelNumber = (LevelNumber) levelId;
          cameraOffset = offsetTo = binding.cameraOffset;

          // The world's gravity and car depth hold in its levels.
          Physics2D.gravity = new Vector2(0, binding.gravity);
          var start = level.carStart.position;
          car = Object.Instantiate(binding.carPhysics, new Vector3(start.x, start.y, binding.carZ), level.carStart.rotation);
          var part = level.levelPart;
          // The car's sprites, when given, are paired with the level part's audio group, or with
          // null when the level has no part.
          car.init(true, binding.playerStartingHp, carSprites.map(s => F.t(s, part ? part.carAudioGroup : null)), levelNumber);
          driveSound = car.body.gameObject.AddComponent<ContinuousSoundPlayer>();
          // The level's own setup steps run once it is loaded.
          foreach (var onLoad in Object.FindObjectsOfType<MonoBehaviour>().OfType<IOnLevelLoad>()) onLoad.run();
          // Each achievement star in the level counts once, when the car's body enters it.
          foreach (var star in Object.FindObjectsOfType<Advanced.AchievementStar>())
            star.gameObject.EnsureComponent<Utils.TriggerEnter2D>().triggerEnter
              .filter(c => c.gameObject.layer == SRLayers.Body).subscribeForOneEvent(_ => _achievementStars.value++);
          levelLabel = binding.getLevelLabel(levelNumber);
          tries = PrefVal.player.integer($"level-tries|{binding.prefix}|{levelId.id}", 0);
          // tries is raised here, at start, so the count a first win reports includes the winning
          // start.
          tries.value++;
          screen.args.analytics.report(new AE_LevelStarted(levelLabel));

          var canvas = screen.args.canvas;
          var prefabs = screen.args.gameData.gamePrefabs;
          // Uses the game's pause prefab when the game data has one, else a panel built in code
          // with Resume, Restart and Home.
          var pausePanel = prefabs && prefabs.pausePrefab
            ? Object.Instantiate(prefabs.pausePrefab, canvas) : createPausePanel(canvas);
          this.pausePanel = pausePanel;
          var ui = binding.playUIPrefab ? Object.Instantiate(binding.playUIPrefab, canvas) : StandardPlayUI.create(canvas);
          // The play controls move up while a banner shows.
          var bannerShown = RxRef.a(false);
          // Once the ads are ready, bannerShown follows whether they report a banner.
          screen.args.ads.onComplete(ads => ads.bannerShowing.subscribeWhileAlive(ui, b => bannerShown.value = b.isSome));
          var parameters = new StandardPlayUI.StandardPlayUIConstructorParams(
            binding, bannerShown, car.hp.map(h => (IRxVal<uint>) h), car, binding.tricksGraphicStyleOpt, pausePanel
          );
          // C# takes the first matching case: a guarded case whose car test fails falls through to
          // the later cases, and default wraps any other UI in the plain play UI.
          switch (ui) {
            case AdvancedPlayUI a when car is AdvancedCar advancedCar:
              advancedCar.initAdvanced(state);
              playUI = new AdvancedPlayUI.Init(
                a, this, advancedCar, binding.getAchievements(levelId), binding.tricksGraphicStyleOpt, pausePanel
              );
              break;
            case TankCannonTiltPlayUI t: playUI = new TankCannonTiltPlayUI.Init(t, parameters); break;
            case TankPlayUI t: playUI = new TankPlayUI.Init(t, parameters); break;
            case TrainsPlayUI t: playUI = new TrainsPlayUI.Init(t, parameters, levelNumber); break;
            case SkateboardPlayUI s when car is BaseCarWithWheels wheeled:
              playUI = new SkateboardPlayUI.Init(s, parameters, wheeled);
              break;
            case FirefighterPlayUI f: playUI = new FirefighterPlayUI.Init(f, parameters); break;
            case RCPlayUI r:
              var rc = new RCPlayUI.Init(r, parameters);
              // RC races end through their own finish event, counted as a win with the place
              // reached.
              rc.onRCFinished.subscribe(place => finish(true, F.some(place)));
              playUI = rc;
              break;
            case StandardPlayUI s: playUI = new StandardPlayUI.Init(s, parameters); break;
            default: playUI = new PlayUI.PlayUI.Init(ui, car, binding.tricksGraphicStyleOpt, pausePanel); break;
          }
          // Restart goes through play, so it spends fuel and reloads the scene like any new play.
          playUI.restart.onClick.subscribe(_ => screen.play(levelId, carSprites));
          playUI.home.onClick.subscribe(_ => screen.screens.screenEvents.push(ScreenEventHomeClicked.instance));
          // The level runs the play each frame while it stands and is not left.
          level.EveryFrame(() => {
            if (!disposed) onFrame();
            return !disposed;
          });
        }

        void onFrame() {
          // A destroyed car skips the whole frame, sound and camera included.
          if (!car) return;
          if (_state.value == PlayState.PLAYING) {
            car.setInput(playUI.carInput.driveMode, playUI.carInput.tilt);
            levelPlayTime += Time.deltaTime;
            maxSpeed = Mathf.Max(maxSpeed, car.body.velocity.magnitude);
            // A lost car takes precedence; otherwise the car has finished once the body's x
            // reaches the finish's x.
            if (car.lost) lose();
            else if (car.body.position.x >= level.finish.position.x) finish(true, F.none<FinishPlace>());
          }
          // Sound and camera keep updating after the level ends.
          updateDriveSound();
          updateCamera();
        }

        /// <summary>
        /// While the car is driven, the level part's loop for the sprite its wheels touch plays from
        /// the car's body; another sprite changes the loop, none stops it.
        /// </summary>
        void updateDriveSound() {
          var part = level.levelPart;
          var sound = part && car is BaseCarWithWheels wheeled && car.driveModeForSounds != BaseCar.DriveMode.Nothing
            ? wheeled.wheelTouch.value.flatMap(s => part.driveSoundData.find(d => d.sprite == s)).map(d => d.sound).getOrNull()
            : null;
          // The player restarts only when the sound changes, so the same loop is not restarted
          // every frame.
          if (sound == driveSoundInfo) return;
          driveSoundInfo = sound;
          driveSound.stop();
          if (sound) {
            driveSound.init(sound);
            driveSound.play();
          }
        }

        void updateCamera() {
          if (!level.levelCamera) return;
          // Progress through the offset change runs from 0 to 1, and a zero duration jumps at
          // once; with a duration of 2 and 1 s passed, t is 0.5, halfway.
          var t = offsetDuration > 0 ? Mathf.Clamp01((Time.time - offsetStart) / offsetDuration) : 1;
          cameraOffset = Vector3.Lerp(offsetFrom, offsetTo, t);
          var b = world.binding;
          var target = (Vector3) car.body.position + cameraOffset;
          // Depth follows speed: with initialCameraZoom -10, cameraSpeedZoom 0.4 and a speed of 5,
          // z is -12.
          target.z = b.initialCameraZoom - car.body.velocity.magnitude * b.cameraSpeedZoom;
          var camTransform = level.levelCamera.transform;
          if (chase.state != CameraChaseController.ChaseState.None) target = chase.getCameraPos(camTransform.position, target);
          if (customShakeSeconds > 0) {
            customShakeSeconds -= Time.deltaTime;
            // The shake is added after any chase: each frame a random point within
            // customShakeMagnitude, until its seconds run out.
            target += (Vector3) (Random.insideUnitCircle * customShakeMagnitude);
          }
          camTransform.position = target;
        }

        public CameraOffsetData customCameraOffset {
          set {
            // Starts from the current offset, so a change made in the middle of another carries on
            // from where the camera is.
            offsetFrom = cameraOffset;
            offsetTo = value.offset;
            offsetStart = Time.time;
            offsetDuration = value.duration;
          }
        }

        public void setChase(Transform target, float duration, float zoom) => chase.chase(target, duration, zoom);
        public void resetChase(float duration) {
          // Both this and setRotationOffset need the level camera and do nothing without it; the
          // rotation is tweened by DOTween with the given ease.
          if (level.levelCamera) chase.resetChase(duration, level.levelCamera.transform.position);
        }
        public void setRotationOffset(Vector3 rotation, float duration, Ease ease) {
          if (level.levelCamera) level.levelCamera.transform.DORotate(rotation, duration).SetEase(ease);
        }

        /// <summary>With the level part's distance on, its curve of the distance to the camera; else full volume.</summary>
        public float soundEffectVolume(Vector3 pos) {
          var part = level.levelPart;
          return part && part.useSoundEffectPlayerDistance
            ? ContinuousSoundInfo.calculateVolume(pos, part.soundDistanceCurve, part.soundMaxDistance) : 1;
        }

        public void lose() => finish(false, F.none<FinishPlace>());

        void finish(bool won, Option<FinishPlace> place) {
          // Only the first end counts: a later win or loss finds the state already changed and
          // returns.
          if (_state.value != PlayState.PLAYING) return;
          _state.value = won ? PlayState.FINISHED : PlayState.LOST;
          car.setInput(BaseCar.DriveMode.Nothing, 0);
          playUI.setCarControlsActive(false);
          // The win count per world prefix and level id; it is read on losses too.
          var finishedTimes = PrefVal.player.integer($"level-finished|{world.binding.prefix}|{levelId.id}", 0);
          if (won) {
            if (level.levelPart) level.levelPart.finishSound.playIfSet();
            finishedTimes.value++;
            // The world's progress only rises: winning id 4 sets it to 5, and a later win of id 2
            // leaves it at 5.
            if (world.levelsCompleted.value < levelId.id + 1) world.levelsCompleted.value = levelId.id + 1;
            playUI.completedLevel(levelPlayTime);
          }
          // The third value is the average frames per second over the run, with the time floored
          // at one frame's length so it never divides by zero; tries is sent only on the first
          // win.
          screen.args.analytics.report(new AE_LevelFinished(
            levelLabel, won, (Time.frameCount - startFrame) / Mathf.Max(levelPlayTime, Time.deltaTime),
            won && finishedTimes.value == 1 ? F.some(tries.value) : F.none<int>()
          ));
          // A cargo checker whose cargo is gone scales the coins down.
          var cargo = Object.FindObjectOfType<CargoDeliveryChecker>();
          // Distance is measured along x from the start, and the win count is passed as a Ref that
          // reads and writes the pref; an advanced result, which also updates its prefs, is
          // computed only on a win with the advanced UI.
          screen.finished(this, new LevelCompletedData(
            won, place, cargo && !cargo.hasCargo ? F.some(cargo.coinMultiplierOnFailure) : F.none<float>(),
            car.body.position.x - level.carStart.position.x, maxSpeed,
            Ref.a(() => (uint) finishedTimes.value, v => finishedTimes.value = (int) v), false
          ), won && playUI is AdvancedPlayUI.Init advanced ? F.some(advancedResult(advanced)) : F.none<AdvancedLevelResult>());
        }

        /// <summary>
        /// An advanced level's win against what prefs keep of it: star 1 for finishing, stars 2 and 3
        /// for its goals, the special star for a found achievement star; a star won for the first time
        /// is kept and counted in the world's total, a best time beaten is kept.
        /// </summary>
        AdvancedLevelResult advancedResult(AdvancedPlayUI.Init ui) {
          var key = $"{world.binding.prefix}|{levelId.id}";
          AdvancedLevelResult.StarState star(string name, bool gotNow, bool counted = true) {
            var gotBefore = PrefVal.player.boolean($"level-{name}|{key}", false);
            // gotNow is masked by gotBefore, so a star already held never counts as won now.
            var state = AdvancedLevelResult.calcStarState(gotBefore.value, gotNow && !gotBefore.value);
            if (state == AdvancedLevelResult.StarState.GOT_NOW) {
              gotBefore.value = true;
              // The world's total grows only for a first-time star, and never for the special
              // star.
              if (counted) world.totalStars.value++;
            }
            return state;
          }
          // Best time in milliseconds, 0 while the level has none.
          var bestTime = PrefVal.player.integer($"level-best-time|{key}", 0);
          // Seconds become whole milliseconds: 43.2104 s is 43210.
          var time = Mathf.RoundToInt(levelPlayTime * 1000);
          // A record needs an earlier time: with 45000 stored, 43210 is a record and replaces it,
          // while the first win just stores its time and is not a record.
          var newRecord = bestTime.value > 0 && time < bestTime.value;
          if (bestTime.value == 0 || newRecord) bestTime.value = time;
          // The stars are evaluated in order, and each updates its own pref as it goes.
          return new AdvancedLevelResult(
            star("star1", true), star("star2", ui.achieved1), star("star3", ui.achieved2),
            star("special-star", achievementStars.value > 0, counted: false), newRecord
          );
        }

        /// <summary>Takes the car and the play UI away.</summary>
        public void dispose() {
          disposed = true;
          // Each object is checked before it is destroyed, since a destroyed Unity object tests as
          // false.
          if (car) Object.Destroy(car.gameObject);
          if (playUI.backing) Object.Destroy(playUI.backing.gameObject);
          if (pausePanel) Object.Destroy(pausePanel.gameObject);
          // instance is cleared only while it still holds this level, so disposing an older level
          // leaves a newer one in place.
          foreach (var l in instance) if (l == this) instance = Option<LevelInit>.None;
        }
      }
    }
  }
}
