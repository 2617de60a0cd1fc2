/*
 * Builds and drives the in-game play HUD of a driving game. The serialized MonoBehaviours only
 * hold scene references, and each nested Init wires them at runtime. PlayUIButton is the shared
 * input primitive: it merges touches on one or more UI objects with controller actions that are
 * polled every frame into onDown, onUp and onClick streams. The base Init owns pause and resume
 * through a static pause state and a time-scale multiplier. AdvancedPlayUI.Init adds steering,
 * stars, achievements and a timer, DualButtonModule turns a button pair into a tilt value,
 * FirefighterPlayUI.Init adds a water cannon and monkey spawning, and HealthBarBinding mirrors hit
 * points on a bar.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Sounds;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.ObroVia.unity_serialization;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using InControl;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars;
using Assets.Code.Models;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Utilities;
using DG.Tweening;
using F = com.beltelor.LORVARELLib.Functional.F;
using Log = com.beltelor.LORVARELLib.Logger.Log;
using Unit = com.beltelor.LORVARELLib.Functional.Unit;
using Assets.Code.UI;

namespace Assets.Code.Screens.PlayUI {
  using com.beltelor.LORVARELLib.Reactive;

  /// <summary>
  /// Holds only serialized references; all behaviour is attached by constructing the nested Init
  /// (or a subclass's Init) with this instance as backing.
  /// </summary>
  public class PlayUI : MonoBehaviour {
    [SerializeField, NotNull] private TricksBindingOption tricksBindingOpt;
    [SerializeField, NotNull] private UIClickForwarder pauseButton;
    /// <summary>
    /// Enabled or disabled together by setCarControlsActive.
    /// </summary>
    [SerializeField, NotNull] private Image[] controllerImages;

    /// <summary>A play UI of that type built in code: a pause button, no tricks.</summary>
    protected static A createPlain<A>(string name, Transform parent) where A : PlayUI {
      var ui = ScreenViews.panel(name, parent).AddComponent<A>();
      ui.pauseButton = ScreenViews.button(ui.transform, "Pause", "Pause");
      // With an empty array, setCarControlsActive has no images to toggle for code-built UIs.
      ui.controllerImages = new Image[0];
      ui.tricksBindingOpt = new TricksBindingOption();
      return ui;
    }

    /// <summary>
    /// Runtime wiring for one play screen. Subclasses read the protected buttons and may replace
    /// them after this constructor has run.
    /// </summary>
    public class Init {
      public readonly PlayUI backing;
      public PlayUIButton restart { get; private set; }
      protected PlayUIButton _home;
      public PlayUIButton home => _home;
      protected PlayUIButton pausePlayUIButton;

      /// <summary>
      /// Static, so every Init and subclass instance shares one pause state. It starts as PLAYING
      /// once and is not reset when a new Init is constructed.
      /// </summary>
      protected static readonly RxRef<PauseState> _pauseState = new RxRef<PauseState>(PauseState.PLAYING);
      public IRxVal<PauseState> pauseState => _pauseState;

      /// <summary>
      /// Base Init never changes this; AdvancedPlayUI.Init overwrites it whenever its button or
      /// tilt inputs change.
      /// </summary>
      public PlayScreen.CarInput carInput = new PlayScreen.CarInput(BaseCar.DriveMode.Nothing, 0);
      /// <summary>
      /// Starts inactive; pause() activates it and resume() deactivates it, so game time stops only
      /// while paused.
      /// </summary>
      private readonly TimeScaleMultiplier stopTime = TimeScaleMultiplier.a(active: false);
      private readonly PausePanelBinding pausePanel;

      public Init(
        PlayUI backing, BaseCar car, UnityOptionGraphicStyle graphicStyleOpt, PausePanelBinding pausePanel
      ) {
        this.backing = backing;
        this.pausePanel = pausePanel;
        // Hidden until pause() shows it.
        pausePanel.gameObject.SetActive(false);

        restart = new PlayUIButton(backing, new[] { pausePanel.restart.gameObject }, new[] { InputController.playerActions.reset });
        // Touching the pause button, or pressing back or start, toggles between paused and
        // playing.
        pausePlayUIButton = new PlayUIButton(backing, new[] { backing.pauseButton.gameObject }, new[] { InputController.playerActions.back, InputController.playerActions.start});
        pausePlayUIButton.onClick.subscribe(_ => togglePause());
        // Has no controller actions here, so only touching the panel's home object triggers it.
        _home = new PlayUIButton(
          backing, new[] { pausePanel.home.gameObject }, new List<PlayerAction>()
        );
        // The close button is optional and contributes an empty stream when absent. Restart and
        // home also resume, so the pause state and time scale are back to playing whenever they
        // are used. While playing, resume() does nothing, so these clicks have no effect on pause.
        ObservableOps.joinAll(
          pausePanel.close.value.fold<IObservable<Unit>>(() => Observable<Unit>.empty, close => close.onClick),
          new[] { pausePanel.resume.onClick, restart.onClick, home.onClick }
        )
        .subscribe(_ => resume());

        // The option's value is iterated, so this body runs once when a tricks binding is set and
        // not at all otherwise.
        foreach (var tricks in backing.tricksBindingOpt.value) {
          // Tricks are shown only when a graphic style is given; without one, the whole tricks
          // container is hidden.
          if (graphicStyleOpt.value.isDefined) {
            var tricksGraphicsStyle = graphicStyleOpt.value.get;

            styleGameObjectWithGradientAndOutline(
              tricks.backFlipAnim.iconAnim.gameObject, tricksGraphicsStyle
            );
            styleGameObjectWithGradientAndOutline(
              tricks.backFlipAnim.textGraphic.gameObject, tricksGraphicsStyle
            );
            styleGameObjectWithGradientAndOutline(
              tricks.frontFlipAnim.iconAnim.gameObject, tricksGraphicsStyle
            );
            styleGameObjectWithGradientAndOutline(
              tricks.frontFlipAnim.textGraphic.gameObject, tricksGraphicsStyle
            );
            styleGameObjectWithGradientAndOutline(
              tricks.wheelieAnim.gameObject, tricksGraphicsStyle
            );

            // Only wheeled cars report flips and wheelies; for other cars the trick graphics are
            // styled but never animated.
            foreach (var carWithWheels in F.opt(car as BaseCarWithWheels)) {
              carWithWheels.flipPerformed.subscribe(
                t => {
                  // The first tuple element selects back flip (true) or front flip (false).
                  var isBackFlip = t._1;
                  if (isBackFlip) {
                    tricks.backFlipAnim.runAnimations();
                    tricks.backFlipSound.playIfSet();
                  } else {
                    tricks.frontFlipAnim.runAnimations();
                    tricks.frontFlipSound.playIfSet();
                  }
                }
              );
              carWithWheels.wheelieState.subscribe(state => {
                // Any wheelie state other than BACK or FRONT hides the indicator. DORestart
                // replays its tween from the start each time a wheelie begins.
                if (state == BaseCar.WheelieState.BACK || state == BaseCar.WheelieState.FRONT) {
                  tricks.wheelieAnim.gameObject.SetActive(true);
                  tricks.wheelieAnim.DORestart();
                  tricks.wheelieSound.playIfSet();
                } else {
                  tricks.wheelieAnim.gameObject.SetActive(false);
                }
              });
            }
          } else {
            tricks.container.SetActive(false);
          }
        }
      }

      /// <summary>
      /// Base behaviour only toggles the controller images; AdvancedPlayUI.Init also toggles its
      /// tilt buttons.
      /// </summary>
      public virtual void setCarControlsActive(bool active) {
        foreach (var image in backing.controllerImages) {
          image.enabled = active;
        }
      }

      /// <summary>
      /// Colours come from the style, while outline distance (5, 5) and count 20 are fixed for
      /// every styled object.
      /// </summary>
      private static void styleGameObjectWithGradientAndOutline(
        GameObject go, GraphicStyle tricksGraphicsStyle
      ) {
        var gradient = go.EnsureComponent<GradientMultiply>();
        gradient.topColor = tricksGraphicsStyle.graphicColor;
        gradient.bottomColor = tricksGraphicsStyle.gradientColor;

        var outline = go.EnsureComponent<SuperOutline>();
        outline.effectDistance = new Vector2(5, 5);
        outline.count = 20;
        outline.effectColor = tricksGraphicsStyle.outlineColor; 
      }

      /// <summary>
      /// Base and advanced UIs both answer true.
      /// </summary>
      public virtual bool handleBack() => true;

      public virtual void completedLevel(float totalTime) { }

      /// <summary>
      /// Only flips between the two states; any other value is left unchanged.
      /// </summary>
      void togglePause() {
        if (_pauseState.value == PauseState.PAUSED) {
          resume();
        }
        else if (_pauseState.value == PauseState.PLAYING) {
          pause();
        }
      }

      /// <summary>
      /// The guard makes a second pause a no-op. State, time scale and panel change together.
      /// </summary>
      void pause() {
        if (_pauseState.value == PauseState.PLAYING) {
          _pauseState.value = PauseState.PAUSED;
          stopTime.active   = true;
          pausePanel.gameObject.SetActive(true);
        }
      }

      /// <summary>
      /// Protected so subclasses can resume from their own buttons, as AdvancedPlayUI.Init does for
      /// home.
      /// </summary>
      protected void resume() {
        if (_pauseState.value == PauseState.PAUSED) {
          _pauseState.value = PauseState.PLAYING;
          stopTime.active   = false;
          pausePanel.gameObject.SetActive(false);
        }
      }
    }

    /// <summary>
    /// One logical button backed by any number of UI objects and controller actions, plus optional
    /// extra predicates.
    /// </summary>
    public class PlayUIButton {
      public readonly IObservable<Unit> onUp, onDown, onClick;
      /// <summary>
      /// Read on every polled frame, so reassigning it takes effect from the next frame.
      /// </summary>
      public ICollection<PlayerAction> actions;

      private readonly ImmutableList<Option<UIDownScale>> uiDownScales;
      private readonly ImmutableList<Option<UIRotation>> uiRotations;

      public PlayUIButton(
        MonoBehaviour mono,
        ICollection<GameObject> objects,
        ICollection<PlayerAction> actions,
        ICollection<Fn<bool>> others = null,
        Fn<bool> isActive = null
      ) {
        this.actions = actions;
        // With no isActive the button always polls; with no others only the actions count.
        isActive = isActive ?? (() => true);
        others   = others ?? ImmutableList<Fn<bool>>.Empty;

        var onControllerUp   = new Subject<Unit>();
        var onControllerDown = new Subject<Unit>();

        // Adds forwarders to each object and merges them, so touching any of the objects fires the
        // stream.
        var downs = objects.Select(go => go.EnsureComponent<UIDownUpForwarder>().onDown).ToList();
        var onObjectDown = downs.joinAll();

        var ups = objects.Select(go => go.EnsureComponent<UIDownUpForwarder>().onUp).ToList();
        var onObjectUp   = ups.joinAll();

        var clicks   = objects.Select(go => go.EnsureComponent<UIClickForwarder>().onClick).ToList();
        var onObjectClick = clicks.joinAll();

        // Looked up once here, so UIDownScale or UIRotation components added later are not driven
        // by controller presses.
        uiDownScales = objects.Select(go => F.opt(go.GetComponent<UIDownScale>())).ToImmutableList();
        uiRotations = objects.Select(go => F.opt(go.GetComponent<UIRotation>())).ToImmutableList();

        onUp     = onObjectUp.join(onControllerUp);
        onDown   = onObjectDown.join(onControllerDown);
        // A controller press counts as a click when it is released. Touch clicks come from the
        // UIClickForwarder instead.
        onClick  = onObjectClick.join(onControllerUp);

        // Captured by the per-frame closure for edge detection, so holding a key produces one down
        // and, on release, one up.
        var isDown = false;
        mono.EveryFrame(
          () => {
            // While inactive, isDown is left unchanged. A key held when the button becomes
            // inactive emits its up only after the button is active again and the key is released.
            if (!isActive()) return true;

            // Each PlayerAction converts to bool, true while pressed under InControl. The button
            // is down if any action or any extra predicate is true.
            var down =
              this.actions.Any(a => a) ||
              others.Any(a => a());
            if (down) {
              if (!isDown) {
                onControllerDown.push(F.unit);
                isDown = true;
                simulateUITouch(isDown);
              }
            }
            else {
              if (isDown) {
                onControllerUp.push(F.unit);
                isDown = false;
                simulateUITouch(isDown);
              }
            }

            return true;
          }
        );
      }

      /// <summary>
      /// Mirrors a controller press on the button visuals, as a touch would, skipping components
      /// that are not active and enabled.
      /// </summary>
      private void simulateUITouch(bool isDown) {
        foreach (var uiDownScaleOpt in uiDownScales) {
          foreach (var uiDownScale in uiDownScaleOpt) {
            if (uiDownScale.isActiveAndEnabled)
              if (isDown) uiDownScale.pointerDown();
              else uiDownScale.pointerUp();
          }
        }
        foreach (var uiRotationOpt in uiRotations) {
          foreach (var uiRotation in uiRotationOpt) {
            if (uiRotation.isActiveAndEnabled)
              uiRotation.rotate = isDown;
          }
        }
      }
    }

    public enum PauseState : byte {
      PLAYING,
      PAUSED
    }
  }

  /// <summary>
  /// Extends the base HUD with drive buttons, device or button tilt, stars, achievements, a
  /// head-hit sound and a level timer.
  /// </summary>
  public class AdvancedPlayUI : global::Assets.Code.Screens.PlayUI.PlayUI {
    /// <summary>
    /// Minimum number of seconds, compared against Time.time, between two head-hit sounds.
    /// </summary>
    [UsedImplicitly] [SerializeField] float headHitSoundDelay;
    /// <summary>
    /// Scales the car tilt into the indicator's target x offset.
    /// </summary>
    [UsedImplicitly] [SerializeField] float tiltIndicatorMaxOffset;
    [UsedImplicitly] [SerializeField, NotNull] GameObject tiltControlsParent;
    [UsedImplicitly] [SerializeField, NotNull] GameObject keyControlsParent;
    [UsedImplicitly] [SerializeField, NotNull] GameObject perfectRun;
    [UsedImplicitly] [SerializeField, NotNull] RectTransform tiltIndicator;
    [UsedImplicitly] [SerializeField, NotNull] Assets.Code.Screens.Bindings.BackflipEffectBinding headCrashAnim;
    [UsedImplicitly] [SerializeField, NotNull] Assets.Code.Screens.Bindings.BackflipEffectBinding starFoundAnim;
    [UsedImplicitly] [SerializeField, NotNull] Text timer;
    [UsedImplicitly] [SerializeField, NotNull] UIDownUp leftButton;
    [UsedImplicitly] [SerializeField, NotNull] UIDownUp rightButton;
    [UsedImplicitly] [SerializeField, NotNull] UIDownUp leftButton2;
    [UsedImplicitly] [SerializeField, NotNull] UIDownUp rightButton2;
    /// <summary>
    /// Indexes used: 0 is set on level completion, 1 and 2 show the two achievements, and 3 shows
    /// the perfect run, so at least four are needed.
    /// </summary>
    [UsedImplicitly] [SerializeField, NotNull] Assets.Code.Screens.Bindings.SmallStarBinding[] stars;
    [UsedImplicitly] [SerializeField, NotNull] Assets.Code.Screens.Bindings.AchievementInfoBinding achievement1;
    [UsedImplicitly] [SerializeField, NotNull] Assets.Code.Screens.Bindings.AchievementInfoBinding achievement2;
    [UsedImplicitly] [SerializeField, NotNull] SoundInfo headHitFirst;
    [UsedImplicitly] [SerializeField, NotNull] SoundInfo starCollectSound;
    [UsedImplicitly] [SerializeField] SoundInfoOption headHitOther;
    [UsedImplicitly] [SerializeField] DualButtonOption tiltButtons;

    public class Init : global::Assets.Code.Screens.PlayUI.PlayUI.Init {
      readonly AdvancedPlayUI backing;
      readonly PlayScreen.Init.LevelInit playScreen;
      readonly AdvancedCar car;
      readonly WorldBinding.LevelAchievments achievements;
      readonly Option<DualButtonModule.Init> tiltInitOpt;

      /// <summary>
      /// Set only by completedLevel; until then a TIME achievement cannot be met.
      /// </summary>
      bool levelCompleted;
      /// <summary>
      /// Mirrors the accelerometer setting and switches the accelerometer term on or off.
      /// </summary>
      bool useAccelerometer;
      float levelTime;

      public Init(
        AdvancedPlayUI backing,
        PlayScreen.Init.LevelInit playScreen, AdvancedCar car, WorldBinding.LevelAchievments achievements,
        UnityOptionGraphicStyle graphicStyleOpt, PausePanelBinding pausePanel
      ) : base(backing, car, graphicStyleOpt, pausePanel) {
        this.backing = backing; this.playScreen = playScreen; this.car = car; this.achievements = achievements;

        pausePlayUIButton.actions = new [] { InputController.playerActions.back, InputController.playerActions.start };

        // Replaces the base home button. b is also a left-drive action, and the isActive gate
        // limits home to the paused state.
        _home = new PlayUIButton(
          backing, new[] { pausePanel.home.gameObject },
          new[] { InputController.playerActions.b },
          isActive: () => _pauseState.value == PauseState.PAUSED
        );
        _home.onClick.subscribe(_ => resume());

        // Each drive button has two on-screen objects plus a trigger, a face button and an arrow
        // key.
        var rightButton = new PlayUIButton(
          backing, new[] { backing.rightButton.gameObject, backing.rightButton2.gameObject },
          new[] {
            InputController.playerActions.rightTrigger, InputController.playerActions.a, InputController.playerActions.upKey
          }
        );
        var leftButton = new PlayUIButton(
          backing, new[] { backing.leftButton.gameObject, backing.leftButton2.gameObject },
          new[] {
            InputController.playerActions.leftTrigger, InputController.playerActions.b, InputController.playerActions.downKey
          }
        );
        // Becomes true on down and false on up, starting false.
        var rightButtonDown = rightButton.onDown.map(_ => true).join(rightButton.onUp.map(_ => false)).toRxVal(false);
        var leftButtonDown = leftButton.onDown.map(_ => true).join(leftButton.onUp.map(_ => false)).toRxVal(false);

        // Recomputed every frame: -2 × acceleration.x when enabled, otherwise 0.
        var accelerometerRx = Observable.everyFrame.map(_ => useAccelerometer ? -Input.acceleration.x * 2 : 0);
        // The tilt buttons stop polling while paused, so they cannot change tilt until play
        // resumes.
        tiltInitOpt = backing.tiltButtons.value.map(module =>
          new DualButtonModule.Init(
            module, new[] {InputController.playerActions.left}, new[] {InputController.playerActions.right},
            () => _pauseState.value != PauseState.PAUSED
          )
        );
        // Without a tilt module, button tilt is a constant 0.
        var tiltRx = tiltInitOpt.map(i => i.outputRx).getOrElse(RxVal.a(0f));
        // Combined steer value is button tilt plus the accelerometer term, so tilting the device
        // and pressing a tilt button add up. Example: button right gives -1, device tilted with
        // acceleration.x 0.25 gives -0.5 from the accelerometer term, total -1.5. The value is not
        // clamped.
        var tilt = accelerometerRx.zip(tiltRx).map(t => t._2 + t._1).toRxVal(0f);

        // Any change to right, left or tilt replaces carInput with a drive mode built from the two
        // button flags and the combined tilt.
        rightButtonDown
          .zip(leftButtonDown, tilt)
          .subscribeWhileAlive(backing, b => carInput = new PlayScreen.CarInput(BaseCar.driveMode(b._1, b._2), b._3));

        // All stars start hidden; the later subscriptions turn each one on when its condition
        // holds.
        foreach (var star in backing.stars) star.setActive(false);
        car.perfectRun.subscribe(val => {
          backing.perfectRun.SetActive(val);
          backing.stars[3].setActive(val);

          // Losing the perfect run plays the crash animation and the first head-hit sound.
          if (!val) {
            backing.headCrashAnim.runAnimations();
            backing.headHitFirst.playIfSet();
          }
        });

        // A positive star count plays the star-found animation and sound.
        playScreen.achievementStars.subscribeWhileAlive(backing, stars => {
          if (stars > 0) {
            backing.starFoundAnim.runAnimations();
            backing.starCollectSound.playIfSet();
          }
        });

        {
          // Starting at float.MinValue makes the first hit always pass the delay check. With a
          // delay of 0.5, hits at 10.0 and 10.3 play only once, and a hit at 10.6 plays again.
          var lastHeadHit = float.MinValue;

          car.headHit.subscribeWhileAlive(
            backing,
            _ => {
              if (Time.time - lastHeadHit > backing.headHitSoundDelay) {
                // Plays only when the optional other-hit sound is set.
                foreach (var s in backing.headHitOther.value) s.play();

                lastHeadHit = Time.time;
              }
            }
          );
          car.tilt.subscribeWhileAlive(backing, setTilt);
          Settings.accelerometerControls.subscribeWhileAlive(backing, setAccelerometer);
          
          // Achievements are re-evaluated whenever flip counts or stars change, and again in
          // completedLevel.
          car.backflips.subscribeWhileAlive(backing, _ => refreshAchievements());
          car.frontflips.subscribeWhileAlive(backing, _ => refreshAchievements());
          playScreen.achievementStars.subscribeWhileAlive(backing, _ => refreshAchievements());
        }

        // Runs on the backing object, so Unity stops it together with that object's coroutines.
        backing.StartCoroutine(ticker());
      }

      /// <summary>Whether the level's first and second goals are met, as stars 2 and 3 show.</summary>
      public bool achieved1 { get; private set; }
      public bool achieved2 { get; private set; }

      void refreshAchievements() {
        achieved1 = refreshAchievement(achievements.achievement1, backing.stars[1], backing.achievement1);
        achieved2 = refreshAchievement(achievements.achievement2, backing.stars[2], backing.achievement2);
      }

      /// <summary>
      /// Evaluates one goal and updates its view and star. For TIME, the time is truncated: 59.9 s
      /// becomes 59, which meets a target of 60. STAR needs at least one star and leaves the text
      /// empty. Flip goals show progress, for example "2/3". Once achieved, the text is hidden and
      /// the check shown. An unknown type throws.
      /// </summary>
      bool refreshAchievement(WorldBinding.Achievment achievement, SmallStarBinding star, AchievementInfoBinding view) {
        var achieved = false;
        var times = "";
        switch (achievement.type) {
          case WorldBinding.AchievementType.TIME:
            if (levelCompleted) {
              var t = (int) levelTime;
              achieved = t <= achievement.value;
            }
            times = LevelFinishedScreenAdvanced.Init.timeFormat(achievement.value, false);
            break;
          case WorldBinding.AchievementType.STAR:
            achieved = playScreen.achievementStars.value >= 1;
            break;
          case WorldBinding.AchievementType.BACKFLIPS:
            achieved = car.backflips.value >= achievement.value;
            times = string.Format("{0}/{1}", car.backflips.value, achievement.value);
            break;
          case WorldBinding.AchievementType.FRONTFLIPS:
            achieved = car.frontflips.value >= achievement.value;
            times = string.Format("{0}/{1}", car.frontflips.value, achievement.value);
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }

        view.text.text = times;
        view.setIconAchievement(achievement.type);
        view.text.enabled = !achieved;
        view.checkActive.SetActive(achieved);
        star.setActive(achieved);
        return achieved;
      }

      public override bool handleBack() => true;

      /// <summary>
      /// Star 0 marks finishing; storing the time first lets a TIME goal be met in the refresh that
      /// follows.
      /// </summary>
      public override void completedLevel(float time) {
        levelCompleted = true;
        levelTime = time;

        backing.stars[0].setActive(true);
        refreshAchievements();
      }

      System.Collections.IEnumerator ticker() {
        for (;;) {
          // Refreshed once per frame from the play screen's running time.
          backing.timer.text = LevelFinishedScreenAdvanced.Init.timeFormat(playScreen.levelPlayTime, true);
          yield return null;
        }
      }

      /// <summary>
      /// Shows either the tilt controls or the key controls, never both.
      /// </summary>
      void setAccelerometer(bool val) {
        useAccelerometer = val;
        backing.tiltControlsParent.SetActive(val);
        backing.keyControlsParent.SetActive(!val);
      }

      /// <summary>
      /// Eases the indicator x toward -tilt × maxOffset by deltaTime × 7 of the gap per call. At 60
      /// fps (about 0.117), moving from 0 toward 100 reaches about 11.7. Mathf.Lerp clamps the
      /// factor to 1, so a long frame snaps straight to the target.
      /// </summary>
      public void setTilt(float tilt) {
        var pos = backing.tiltIndicator.anchoredPosition;
        pos.x = Mathf.Lerp(pos.x, -tilt * backing.tiltIndicatorMaxOffset, Time.deltaTime * 7f);
        backing.tiltIndicator.anchoredPosition = pos;
      }

      public override void setCarControlsActive(bool active) {
        base.setCarControlsActive(active);
        // Also shows or hides the tilt buttons when a module is set.
        foreach (var i in tiltInitOpt) i.enableButtons(active);
      }
    }
  }

  /// <summary>
  /// Wraps a BackButton so enable() can show it.
  /// </summary>
  [Serializable]
  public class BackButtonBinding {
    [UsedImplicitly, NotNull] public BackButton backButton;

    public void enable() => backButton.gameObject.SetActive(true);
  }

  [Serializable] public class BackButtonBindingOption : UnityOption<BackButtonBinding> {}

  /// <summary>
  /// A pair of on-screen buttons, also bound to controller actions, that together produce one tilt
  /// value.
  /// </summary>
  [Serializable]
  public class DualButtonModule : MonoBehaviour {
    [UsedImplicitly, SerializeField, NotNull] UIDownUp leftButton;
    [UsedImplicitly, SerializeField, NotNull] UIDownUp rightButton;
    [UsedImplicitly, SerializeField, NotNull] public Image leftImage;
    [UsedImplicitly, SerializeField, NotNull] public Image rightImage;

    public class Init {
      public readonly IRxVal<float> outputRx;
      public readonly DualButtonModule backing;

      public Init(
        DualButtonModule backing, ICollection<PlayerAction> leftActions, ICollection<PlayerAction> rightActions,
        Fn<bool> pauseState
      ) {
        this.backing = backing;
        var leftButton = new PlayUI.PlayUIButton(
          backing, new [] {backing.leftButton.gameObject}, leftActions, isActive: pauseState
        );
        var rightButton = new PlayUI.PlayUIButton(
          backing, new [] {backing.rightButton.gameObject}, rightActions, isActive: pauseState
        );
        // Left press gives 1, right press gives -1, and either release gives 0. Because the last
        // event wins, holding left, pressing right and then releasing right yields 0 even though
        // left is still held.
        var leftOutput = leftButton.onDown.map(_ =>  1.0f).join(leftButton.onUp.map(_ =>  0.0f));
        var rightOutput = rightButton.onDown.map(_ => -1.0f).join(rightButton.onUp.map(_ =>  0.0f));
        outputRx = leftOutput.join(rightOutput).toRxVal(0f);
      }

      /// <summary>
      /// Toggles the two button objects; the public images are not touched.
      /// </summary>
      public void enableButtons(bool enabled) {
        backing.leftButton.gameObject.SetActive(enabled);
        backing.rightButton.gameObject.SetActive(enabled);
      }
    }
  }

  [Serializable] public class DualButtonOption : UnityOption<DualButtonModule> { }

  public class FirefighterPlayUI : global::Assets.Code.Screens.PlayUI.StandardPlayUI {
    /// <summary>
    /// World offset added to the car body position for each spawned monkey.
    /// </summary>
    [SerializeField] Vector3 mokeySpawnOffset;
    [SerializeField] float monkeySpawnDelay = 1.0f;
    [SerializeField, NotNull] GameObject[] monkeys;
    [SerializeField, NotNull] UIClickForwarder monkey;
    [SerializeField, NotNull] UIClickForwarder water;
    [SerializeField, NotNull] UnityEvent monkeyOn;
    [SerializeField, NotNull] UnityEvent monkeyOff;

    public class Init : StandardPlayUI.Init {
      readonly FirefighterPlayUI backing;

      /// <summary>
      /// Starting at -1 lets the first click spawn once Time.time reaches monkeySpawnDelay - 1.
      /// With a delay of 1, a click at 0.0 already spawns.
      /// </summary>
      float lastSpawnTime = -1f;
      /// <summary>
      /// Starting true means a first frame with no target fires monkeyOff, while a first frame with
      /// a target fires nothing.
      /// </summary>
      bool previousActive = true;

      public Init(FirefighterPlayUI backing, StandardPlayUIConstructorParams parameters) : base(backing, parameters) {
        this.backing = backing;
        var car = parameters.car;
        var cannonOpt =
          F.opt(car.GetComponentInChildren<Assets.Code.Firefighters.FirefighterCannon>());
        // The water button is shown only when the car carries a cannon; while held, x or a touch
        // keeps that cannon firing.
        backing.water.gameObject.SetActive(cannonOpt.isDefined);
        foreach (var cannon in cannonOpt) {
          cannon.init(car.body, true);
          var waterButton = new PlayUIButton(backing, new[] { backing.water.gameObject }, new[] { InputController.playerActions.x });
          waterButton.onUp.subscribe(_ => { cannon.enableCannon(false); });
          waterButton.onDown.subscribe(_ => { cannon.enableCannon(true); });
        }

        // Without a cannon, one is added to the body only so that its activeTarget can gate the
        // monkey button.
        var cannonForMonkey = cannonOpt.getOrElse(() => {
          var cannon = car.body.gameObject.EnsureComponent<Assets.Code.Firefighters.FirefighterCannon>();
          cannon.init(car.body, false);
          return cannon;
        });
        var monkeyButton = new PlayUIButton(backing, new[] { backing.monkey.gameObject }, new[] { InputController.playerActions.y }, null, null);
        monkeyButton.onClick.subscribe(_ => {
          // The click is ignored when there is no active target or the spawn delay has not yet
          // passed since the last spawn.
          if (!cannonForMonkey.activeTarget) return;
          if (Time.time < lastSpawnTime + backing.monkeySpawnDelay) return;
          lastSpawnTime = Time.time;
          var spawnPosition = car.body.transform.position + backing.mokeySpawnOffset;
          Instantiate(backing.monkeys.random().get, spawnPosition, Quaternion.identity);
        });
    
        // Polls the target every frame, but setMonkeyActive invokes events only when the value
        // changes.
        ASync.EveryFrame(backing, () => {
          setMonkeyActive(cannonForMonkey.activeTarget);
          return true;
        });
      }

      void setMonkeyActive(bool active) {
        if (active == previousActive) return;
        previousActive = active;
        if (active) {
          backing.monkeyOn.Invoke();
        }
        else {
          backing.monkeyOff.Invoke();
        }
      }
    }
  }

  [Serializable]
  public class HealthBarBinding {
    [SerializeField] global::game_general.Utils.Behaviours.BlockBar bar;

    Option<ISubscription> lastSub = Option<ISubscription>.None;

    /// <summary>
    /// Can be called again; the previous subscription is dropped first, and maxHealth restarts at
    /// 0.
    /// </summary>
    public void init(IRxVal<uint> hp) {
      foreach (var sub in lastSub) sub.unsubscribe();

      uint maxHealth = 0;
      lastSub = hp.subscribe(_hp => {
        // The bar's maximum is the highest hp seen since init. For hp 5 then 3 then 7, the max
        // goes 5, 5, 7 while active goes 5, 3, 7.
        if (maxHealth < _hp) {
          maxHealth = _hp;
          bar.maxActions = _hp;
        }

        bar.activeActions = _hp;
      }).some();
    }

    public void disable() => bar.gameObject.SetActive(false);
  }

  [Serializable] public class HealthBarBindingOption : UnityOption<HealthBarBinding> { }
}
