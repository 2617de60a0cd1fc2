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
using com.beltelor.LORVARELLib.Reactive;
using InControl;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Code.Screens.PlayUI {
  public class AdvancedPlayUI : global::Assets.Code.Screens.PlayUI.PlayUI {
    [UsedImplicitly] [SerializeField] float headHitSoundDelay;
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

      bool levelCompleted;
      bool useAccelerometer;
      float levelTime;

      public Init(
        AdvancedPlayUI backing,
        PlayScreen.Init.LevelInit playScreen, AdvancedCar car, WorldBinding.LevelAchievments achievements,
        UnityOptionGraphicStyle graphicStyleOpt, PausePanelBinding pausePanel
      ) : base(backing, car, graphicStyleOpt, pausePanel) {
        this.backing = backing; this.playScreen = playScreen; this.car = car; this.achievements = achievements;

        pausePlayUIButton.actions = new [] { InputController.playerActions.back, InputController.playerActions.start };

        _home = new PlayUIButton(
          backing, new[] { pausePanel.home.gameObject },
          new[] { InputController.playerActions.b },
          pauseState: () => _pauseState.value == PauseState.PAUSED
        );
        _home.onClick.subscribe(_ => resume());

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
        // Down maps to true and up to false; the value starts false so the car has no throttle or
        // brake before the first press.
        var rightButtonDown = rightButton.onDown.map(_ => true).join(rightButton.onUp.map(_ => false)).toRxVal(false);
        var leftButtonDown = leftButton.onDown.map(_ => true).join(leftButton.onUp.map(_ => false)).toRxVal(false);

        // Emits every frame and reads useAccelerometer at emission time, so toggling the setting
        // takes effect on the next frame without resubscribing. When off it emits 0, leaving only
        // the button tilt.
        var accelerometerRx = Observable.everyFrame.map(_ => useAccelerometer ? -Input.acceleration.x * 2 : 0);
        tiltInitOpt = backing.tiltButtons.value.map(module =>
          new DualButtonModule.Init(
            module, new[] {InputController.playerActions.left}, new[] {InputController.playerActions.right},
            () => _pauseState.value != PauseState.PAUSED
          )
        );
        // With no tilt module configured the button part is a constant 0, so tilt comes from the
        // accelerometer alone.
        var tiltRx = tiltInitOpt.map(i => i.outputRx).getOrElse(RxVal.a(0f));
        // Combined steer value is button tilt minus twice the device's sideways acceleration, so
        // tilting the device and pressing a tilt button add up. Example: button right gives -1,
        // device tilted with acceleration.x 0.25 gives -0.5 from the accelerometer term, total
        // -1.5. The value is not clamped.
        var tilt = accelerometerRx.zip(tiltRx).map(t => t._2 - t._1).toRxVal(0f);

        // Every change of throttle, brake or tilt rebuilds the car input; the subscription ends
        // with the backing object.
        rightButtonDown
          .zip(leftButtonDown, tilt)
          .subscribeWhileAlive(backing, b => carInput = new PlayScreen.CarInput(BaseCar.driveMode(b._1, b._2), b._3));

        foreach (var star in backing.stars) star.setActive(false);
        car.perfectRun.subscribe(val => {
          backing.perfectRun.SetActive(val);
          // Index 3 is the perfect-run star; stars must hold at least four entries, as indexes 0
          // to 3 are used directly.
          backing.stars[3].setActive(val);

          // Losing the perfect run is the moment of the first head crash, so the crash animation
          // and first-hit sound play here rather than in the head hit handler.
          if (!val) {
            backing.headCrashAnim.runAnimations();
            backing.headHitFirst.playIfSet();
          }
        });

        playScreen.achievementStars.subscribeWhileAlive(backing, stars => {
          if (stars > 0) {
            backing.starFoundAnim.runAnimations();
            backing.starCollectSound.playIfSet();
          }
        });

        {
          // Starting at float.MinValue lets the first head hit always play its sound.
          var lastHeadHit = float.MinValue;

          car.headHit.subscribeWhileAlive(
            backing,
            _ => {
              // Further hits within headHitSoundDelay seconds of the last sound are silent; the
              // timestamp only moves when a sound plays, so a steady stream of hits still sounds
              // once per delay.
              if (Time.time - lastHeadHit > backing.headHitSoundDelay) {
                foreach (var s in backing.headHitOther.value) s.play();

                lastHeadHit = Time.time;
              }
            }
          );
          car.tilt.subscribeWhileAlive(backing, setTilt);
          Settings.accelerometerControls.subscribeWhileAlive(backing, setAccelerometer);
          
          // Flip counts and stars each refresh both goals so the counters and check marks stay
          // current during the run.
          car.backflips.subscribeWhileAlive(backing, _ => refreshAchievements());
          car.frontflips.subscribeWhileAlive(backing, _ => refreshAchievements());
          playScreen.achievementStars.subscribeWhileAlive(backing, _ => refreshAchievements());
        }

        backing.StartCoroutine(ticker());
      }

      void refreshAchievements() {
        refreshAchievement(achievements.achievement1, backing.stars[1], backing.achievement1);
        refreshAchievement(achievements.achievement2, backing.stars[2], backing.achievement2);
      }

      void refreshAchievement(WorldBinding.Achievment achievement, SmallStarBinding star, AchievementInfoBinding view) {
        var achieved = false;
        var times = "";
        switch ((achievement.type)) {
          case WorldBinding.AchievementType.TIME:
            // A time goal can only be met after completion, because the elapsed time is known only
            // then.
            if (levelCompleted) {
              // The time is truncated to whole seconds before comparing, so 30.9 seconds meets a
              // 30 second goal.
              var t = (int) levelTime;
              achieved = t <= achievement.value;
            }
            // Time goals show the target time, not progress.
            times = LevelFinishedScreenAdvanced.Init.timeFormat(achievement.value, false);
            break;
          case WorldBinding.AchievementType.STAR:
            // Star goals show no text and are met once at least one star is collected.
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
            // Any other goal type throws, so a new type needs a case here.
            throw new ArgumentOutOfRangeException();
        }

        view.text.text = times;
        view.setIconAchievement(achievement.type);
        // Once a goal is met its text is hidden and the check mark and star are shown instead.
        view.text.enabled = !achieved;
        view.checkActive.SetActive(achieved);
        star.setActive(achieved);
      }

      /// <summary>
      /// Back is always reported as handled here.
      /// </summary>
      public override bool handleBack() => true;

      public override void completedLevel(float time) {
        levelCompleted = true;
        levelTime = time;

        // Star 0 is awarded for finishing the level.
        backing.stars[0].setActive(true);
        refreshAchievements();
      }

      /// <summary>
      /// Runs for the lifetime of the backing object and updates the timer text once per frame.
      /// </summary>
      System.Collections.IEnumerator ticker() {
        for (;;) {
          backing.timer.text = LevelFinishedScreenAdvanced.Init.timeFormat(playScreen.levelPlayTime, true);
          yield return null;
        }
      }

      void setAccelerometer(bool val) {
        useAccelerometer = val;
        backing.tiltControlsParent.SetActive(val);
        backing.keyControlsParent.SetActive(!val);
      }

      public void setTilt(float tilt) {
        var pos = backing.tiltIndicator.anchoredPosition;
        // Moves the indicator only a fraction toward its target each frame, 7 times the frame
        // time, so it glides; at 60 frames per second that is about 12% of the remaining distance
        // per frame.
        pos.x = Mathf.Lerp(pos.x, -tilt * backing.tiltIndicatorMaxOffset, Time.deltaTime * 7f);
        backing.tiltIndicator.anchoredPosition = pos;
      }

      public override void setCarControlsActive(bool active) {
        base.setCarControlsActive(active);
        // Does nothing when no tilt module is set.
        foreach (var i in tiltInitOpt) i.enableButtons(active);
      }
    }
  }

  [Serializable]
  public class BackButtonBinding {
    [UsedImplicitly, NotNull] public BackButton backButton;

    public void enable() => backButton.gameObject.SetActive(true);
  }

  [Serializable] public class BackButtonBindingOption : UnityOption<BackButtonBinding> {}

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
          backing, new [] {backing.leftButton.gameObject}, leftActions, pauseState: pauseState
        );
        var rightButton = new PlayUI.PlayUIButton(
          backing, new [] {backing.rightButton.gameObject}, rightActions, pauseState: pauseState
        );
        // Left pushes +1 and right pushes -1; releasing either emits 0, so releasing one button
        // while holding the other drops the output to 0 until the held button is pressed again.
        var lpx = leftButton.onDown.map(_ =>  1.0f).join(leftButton.onUp.map(_ =>  0.0f));
        var lmx = rightButton.onDown.map(_ => -1.0f).join(rightButton.onUp.map(_ =>  0.0f));
        outputRx = lpx.join(lmx).toRxVal(0f);
      }

      public void enableButtons(bool enabled) {
        backing.leftButton.gameObject.SetActive(enabled);
        backing.rightButton.gameObject.SetActive(enabled);
      }
    }
  }

  [Serializable] public class DualButtonOption : UnityOption<DualButtonModule> { }

  public class FirefighterPlayUI : global::Assets.Code.Screens.PlayUI.StandardPlayUI {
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
      /// Starts at -1 so the first spawn is not held back by the delay once the game has run past
      /// monkeySpawnDelay - 1 seconds.
      /// </summary>
      float lastSpawnTime = -1f;
      /// <summary>
      /// Starts true so a first frame with no active target fires monkeyOff once; a first frame
      /// with an active target fires nothing.
      /// </summary>
      bool previousActive = true;

      public Init(FirefighterPlayUI backing, StandardPlayUIConstructorParams parameters) : base(backing, parameters) {
        this.backing = backing;
        var car = parameters.car;
        var cannonOpt =
          F.opt(car.GetComponentInChildren<Assets.Code.Firefighters.FirefighterCannon>());
        // The water button is shown only when the car carries a cannon.
        backing.water.gameObject.SetActive(cannonOpt.isDefined);
        foreach (var cannon in cannonOpt) {
          cannon.init(car.body, true);
          var waterButton = new PlayUIButton(backing, new[] { backing.water.gameObject }, new[] { InputController.playerActions.x });
          waterButton.onUp.subscribe(_ => { cannon.enableCannon(false); });
          waterButton.onDown.subscribe(_ => { cannon.enableCannon(true); });
        }

        // Without a cannon on the car one is added to the body only to track the monkey target,
        // and it is initialised with false.
        var cannonForMonkey = cannonOpt.getOrElse(() => {
          var cannon = car.body.gameObject.EnsureComponent<Assets.Code.Firefighters.FirefighterCannon>();
          cannon.init(car.body, false);
          return cannon;
        });
        var monkeyButton = new PlayUIButton(backing, new[] { backing.monkey.gameObject }, new[] { InputController.playerActions.y }, null, null);
        monkeyButton.onClick.subscribe(_ => {
          // Spawns need an active target and at least monkeySpawnDelay seconds since the last
          // spawn; ignored clicks do not reset the delay.
          if (!cannonForMonkey.activeTarget) return;
          if (Time.time < lastSpawnTime + backing.monkeySpawnDelay) return;
          lastSpawnTime = Time.time;
          var spawnPosition = car.body.transform.position + backing.mokeySpawnOffset;
          Instantiate(backing.monkeys.random().get, spawnPosition, Quaternion.identity);
        });
    
        // Returning true keeps this check running every frame.
        ASync.EveryFrame(backing, () => {
          setMonkeyActive(cannonForMonkey.activeTarget);
          return true;
        });
      }

      void setMonkeyActive(bool active) {
        // Events fire only on a change, not every frame.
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

    public void init(IRxVal<uint> hp) {
      // Calling init again drops the previous health subscription so only the newest value source
      // drives the bar.
      foreach (var sub in lastSub) sub.unsubscribe();

      // The bar's maximum is the highest health seen since init, so the first value sets the full
      // bar and later values below it only lower the active blocks. Example: 5 then 3 shows 3 of 5
      // blocks.
      uint maxHealth = 0;
      lastSub = hp.subscribe(_hp => {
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
