/*
 * Runs the level-finish screen. On a win, prepareForShowing rolls a prize, which is either a car
 * that is not yet unlocked or an amount of coins. It grants that prize to the models at once and
 * stores a workflow of chained futures that onBecomeActive starts: complete screen, stars,
 * interstitial, box pop, box opening, prize presentation, optional rewarded ad, and outro. On a
 * loss the workflow shows the failed screen, timers and buttons instead. Each step returns a
 * Future<Unit> that a promise completes from a delay, tween or click, and each step drops its
 * click subscriptions when its own future completes. A player pref holds the time the rewarded ad
 * may run again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.LevelFinish;
using DG.Tweening;
using Assets.Code.Utils;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Forwarded {
  using com.beltelor.LORVARELLib.Reactive;

  public class LevelFinishedScreenWithCoins : LevelFinishedScreen {
    [SerializeField, NotNull] UIClickForwarder box;
    [SerializeField, NotNull] protected WinningsBox winningsBox;
    [SerializeField, NotNull] protected UIEventsHack buttonDisable;
    [SerializeField, NotNull] protected WatchIncentivizedAdButton watchIncentivizedAdButton;
    [SerializeField, NotNull] private GameObject coinPile;
    [SerializeField, NotNull] private Text coinAmount;

    /// <summary>
    /// The config is cast to FKRsGameConfig, so passing any other IGameSpecificConfig throws an
    /// InvalidCastException here.
    /// </summary>
    public override LevelFinishedScreenBase.Init createScreen(
      IObserver<ScreenEvent> eventStream, WorldModel world, IGameSpecificConfig config, CyteRo analytics, Option<GameCoinsModel> coinsModelOpt
    ) => new Init(
      this, eventStream, world, (FKRsGameConfig)config, analytics, coinsModelOpt
    );

    public struct CarWinnings {
      public readonly CarsSkinModel car;

      public CarWinnings(CarsSkinModel car) {
        this.car = car;
      }
    }

    public struct CurrencyWinnings {
      public readonly int amount;
      public readonly int placeCoinMultiplier;
      /// <summary>
      /// Example: amount 50 with multiplier 1 gives 50; amount 25 with multiplier 3 gives 75.
      /// </summary>
      public int fullAmount => amount * placeCoinMultiplier;

      /// <summary>
      /// With a multiplier of 1, fullAmount equals amount.
      /// </summary>
      public CurrencyWinnings(int amount) {
        this.amount = amount;
        placeCoinMultiplier = 1;
      }

      /// <summary>
      /// The stored amount ends up as amount divided by denominator, rounded to the nearest int.
      /// For example, (100, 3, 4) stores 25 with multiplier 3, so fullAmount is 75.
      /// </summary>
      public CurrencyWinnings(int amount, int multiplier, int denominator) {
        this.amount = amount;
        this.placeCoinMultiplier = multiplier;
        this.amount = Mathf.RoundToInt((float)amount / denominator);
      }
    }

    /// <summary>
    /// Wraps the rolled prize: Left is a car and Right is coins. Every later step folds over this
    /// value to pick its branch.
    /// </summary>
    public struct Winnings {
      public readonly Either<CarWinnings, CurrencyWinnings> value;

      public Winnings(Either<CarWinnings, CurrencyWinnings> value) {
        this.value = value;
      }
    }

    /** Screen handler **/
    public class Init : LevelFinishedScreen.Init {
      /// <summary>
      /// The MonoBehaviour whose serialized references this handler drives.
      /// </summary>
      readonly LevelFinishedScreenWithCoins backing;

      readonly CyteRo analytics;
      protected readonly WorldModel world;
      protected readonly FKRsGameConfig config;
      /// <summary>
      /// Assigned only on a won level in prepareForShowing. It is read by the ad-button click and
      /// by the car play button.
      /// </summary>
      protected Winnings winnings;
      protected int currencyTarget;
      private bool levelWon;
      /// <summary>
      /// True while the box pops in or out. While it is true, handleBack reports the back press as
      /// handled, so back is blocked.
      /// </summary>
      private bool particlesAnimating;

      private readonly System.Random random = new System.Random();

      private readonly GameCoinsModel gameCoins;
      private readonly WatchIncentivizedAdButton.Init watchIncentivizedInit;

      public IObservable<Unit> onBoxShown => _onBoxShown;
      private readonly Subject<Unit> _onBoxShown = new Subject<Unit>();
      protected readonly Subject<Either<CarWinnings, CurrencyWinnings>> _onBoxOpened =
        new Subject<Either<CarWinnings, CurrencyWinnings>>();
      public IObservable<Either<CarWinnings, CurrencyWinnings>> onBoxOpened => _onBoxOpened;

      public IObservable<Unit> onCoinsCounted => _onCoinsCounted;
      private readonly Subject<Unit> _onCoinsCounted = new Subject<Unit>();

      private WinningsBox winningsBox => backing.winningsBox;

      /// <summary>
      /// Persisted across sessions. The MinValue default makes the first rewarded ad available
      /// immediately.
      /// </summary>
      private readonly PrefVal<DateTime> nextAdAvailableAt =
        PrefVal.player.dateTime("finish-rewarded-coooldown", DateTime.MinValue);

      private readonly Duration finishRewardedCooldown;
      /// <summary>
      /// The coin counter shown on screen. It is reset to 0 before each showing and tweened upward
      /// by coinTimer and the ad reward.
      /// </summary>
      protected readonly IRxRef<int> currencyCurrent = RxRef.a(0);

      /// <summary>
      /// Compares against local time, so the check only passes once the stored time has been
      /// reached.
      /// </summary>
      public bool adCooldownFinished => nextAdAvailableAt.value <= DateTime.Now;

      public Init(
        LevelFinishedScreenWithCoins backing,
        IObserver<ScreenEvent> eventStream, WorldModel world, FKRsGameConfig config,
        CyteRo analytics, Option<GameCoinsModel> coinsModelOpt
      ) : base(backing, eventStream, world.binding) {
        this.world = world;
        this.config = config;
        this.analytics = analytics;
        this.backing = backing;
        finishRewardedCooldown = config.levelFinishSettings.finishRewardedCooldown;
        // Assumes coinsModelOpt holds a value; this screen cannot work without a coins model.
        gameCoins = coinsModelOpt.get;

        // Each change, including every intermediate tween value, rewrites the coin text.
        currencyCurrent.subscribe(v => backing.coinAmount.text = v.ToString());
        // The button counts as available only if both the cooldown has passed and the coins model
        // reports an incentivized ad. The second lambda gives the time remaining, which turns
        // negative once the cooldown has passed.
        watchIncentivizedInit = new WatchIncentivizedAdButton.Init(
          backing.watchIncentivizedAdButton,
          () => adCooldownFinished && gameCoins.incentivizedAdAvailable.value,
          () => nextAdAvailableAt.value - DateTime.Now
        );

        // A click does nothing while the cooldown runs or when the prize was a car, because the
        // car branch of voidFold is empty.
        watchIncentivizedInit.uiClick.subscribe(_ => {
          if (adCooldownFinished) {
            winnings.value.voidFold(__ => { }, coins => showAdToDoubleCoin(coins));
          }
        });

        // loops -1 makes DOTween repeat without end. The sequence rotates by 5 degrees and is
        // built paused, so it needs this Play.
        createShakingAnimation(backing.watchIncentivizedAdButton.transform, 0, -1, 5).Play();
      }

      /// <summary>
      /// One cycle rotates to -amplitude in 0.15s, then yoyos 4 times toward +amplitude at 0.05s
      /// each, then returns to zero in 0.05s and waits 1s, about 1.4s in total. The sequence is
      /// returned paused so the caller decides when it starts.
      /// </summary>
      static Sequence createShakingAnimation(Transform target, float delay, int loops, int amplitude) {
        var left =
          target.DORotate(Vector3.forward * -amplitude, 0.15f, RotateMode.Fast)
          .SetEase(Ease.InQuad);
        var right =
          target.DORotate(Vector3.forward * amplitude, 0.05f, RotateMode.Fast)
          .SetLoops(4, LoopType.Yoyo).SetEase(Ease.InOutQuad);
        var back =
          target.DORotate(Vector3.zero, 0.05f, RotateMode.Fast)
          .SetEase(Ease.OutQuad);
        return
          DOTween.Sequence()
            .Append(left)
            .Append(right)
            .Append(back)
            .AppendInterval(1)
            .SetLoops(loops)
            .SetDelay(delay)
            .Pause();
      }

      /// <summary>
      /// Completes on whichever comes first: a click on the box, or the pop animation's duration
      /// plus its delay plus 0.5s. tryComplete is used because both paths can fire.
      /// </summary>
      protected Future<Unit> showWinningBox() {
        Promise<Unit> promise;
        var fut = Future<Unit>.async(out promise);

        winningsBox.gameObject.SetActive(true);
        winningsBox.boxClosed.gameObject.SetActive(true);

        winningsBox.boxPopAnimation.DORestart(false);
        // Blocks back while the pop plays. Only the timed callback clears this flag, so clicking
        // early skips ahead but leaves back blocked until the delay ends.
        particlesAnimating = true;

        _onBoxShown.push(F.unit);

        // Starts the closed box upright before it is shown.
        winningsBox.boxClosed.transform.rotation = Quaternion.identity;
        ASync.WithDelay(
          winningsBox.boxPopAnimation.duration + winningsBox.boxPopAnimation.delay + 0.5f,
          () => {
            promise.tryComplete(Unit.instance);
            particlesAnimating = false;
          }
        );

        var clickOnTheBoxSub = backing.box.onClick.subscribe(_ => promise.tryComplete(Unit.instance));

        fut.onComplete(_ => clickOnTheBoxSub.unsubscribe());

        return fut;
      }

      /// <summary>
      /// Spawns clickable coins. The step ends when the player has clicked as many coins as were
      /// spawned or presses next, and either way the coin layer is hidden.
      /// </summary>
      protected Future<Unit> showCoinsWin() {
        Promise<Unit> promise;
        var fut = Future<Unit>.async(out promise);

        var winBox = backing.winningsBox;

        var coinsToClick = winBox.coinsToClick;
        coinsToClick.gameObject.SetActive(true);
        coinsToClick.spawnCoinsToClick(winBox.coinsToSpawn);
        coinsToClick.next.gameObject.SetActive(true);

        // Stops the glitter started by openWinningBox while the coins are collected.
        winBox.glitter.Stop();

        Action done = () => {
          coinsToClick.gameObject.SetActive(false);
          promise.complete(Unit.instance);
        };

        var subCoinsClicked = coinsToClick.coinsClicked.subscribe(clickedCount => {
          if (clickedCount >= winBox.coinsToSpawn)
            done();
        });

        var subNextClicked = coinsToClick.next.onClick.subscribe(_ => done());

        fut.onComplete(_ => {
          subNextClicked.unsubscribe();
          subCoinsClicked.unsubscribe();
        });

        return fut;
      }

      /// <summary>
      /// Shows the won car with close and play buttons, and either button ends the step. Play also
      /// pushes the car to _selectNewCar, read from winnings, so listeners can switch to it.
      /// </summary>
      protected Future<Unit> showCarWin(CarWinnings carWin) {
        Promise<Unit> promise;
        var fut = Future<Unit>.async(out promise);

        var carButton = winningsBox.carButton;
        carButton.gameObject.SetActive(true);
        carButton.setModel(carWin.car);

        Action done = () => {
          carButton.gameObject.SetActive(false);
          promise.complete(Unit.instance);
        };

        var closeSub = carButton.close.onClick.subscribeForOneEvent(_ => done());
        var playSub = carButton.play.onClick.subscribeForOneEvent(_ => {
          winnings.value.voidFold(car => _selectNewCar.push(car.car), __ => { });
          done();
        });

        fut.onComplete(_ => {
          closeSub.unsubscribe();
          playSub.unsubscribe();
        });

        return fut;
      }

      /// <summary>
      /// The returned future completes on every path: no ad result, ad not watched, or watched.
      /// Only a watched ad grants the extra coins, after the counter tween finishes.
      /// </summary>
      Future<Unit> showAdToDoubleCoin(CurrencyWinnings coins) {
        Promise<Unit> promise;
        Future<Unit> fut = Future<Unit>.async(out promise);

        showIncentivizedAd().onComplete(resultOpt => {
          if (resultOpt.isSome) {
            var result = resultOpt.get;
            var videoWatched = result.videoWatched;
            videoWatched.onComplete(success => {
              // Runs whether or not the video was watched, so the button leaves after any attempt.
              watchIncentivizedInit.animateOut();
              if (success) {
                // Pushes nextAdAvailableAt forward by the configured cooldown, which hides the
                // offer until that time.
                resetCooldownTimer();
                // prepareForShowing already added fullAmount, so this doubles it. The counter is
                // then tweened to twice fullAmount to show the doubled total.
                gameCoins.coins += coins.fullAmount;

                var doubledAmount = coins.fullAmount * 2;
                numbers.Add(new LinearTweenData(
                  currencyCurrent, doubledAmount, 330.milli(),
                  () => promise.complete(Unit.instance)
                ));
              }
              else {
                promise.complete(Unit.instance);
              }
            });
          } else {
            promise.complete(Unit.instance);
          }
        });

        return fut;
      }

      /// <summary>
      /// Offers to double the coin prize. Both pile labels show fullAmount, for example "75".
      /// Closing re-shows the incentivized button so the player can still watch later. Watching
      /// runs showAdToDoubleCoin and then closes the popup.
      /// </summary>
      protected Future<Unit> showFreeCoinsPopup(CurrencyWinnings coins) {
        Promise<Unit> promise;
        var fut = Future<Unit>.async(out promise);

        var freeCoinsPopUp = backing.winningsBox.freeCoinsPopup;
        var coinsString = coins.fullAmount.ToString();
        winningsBox.leftPileText.text = coinsString;
        winningsBox.rigthPileText.text = coinsString;

        // Scales the popup to zero over 0.33s, then hides it and restores its scale to one so the
        // next pop-in tween starts from the right size.
        Action close = () => {
          freeCoinsPopUp.transform.DOScale(Vector3.zero, 0.33f)
            .Play()
            .OnComplete(() => {
              freeCoinsPopUp.gameObject.SetActive(false);
              freeCoinsPopUp.transform.localScale = Vector3.one;
              promise.complete(Unit.instance);
            });
        };

        var closeSub = freeCoinsPopUp.closeButton.onClick.subscribeForOneEvent(_ => {
          watchIncentivizedInit.setActive(true);
          watchIncentivizedInit.animateIn();
          close();
        });

        var watchSub = freeCoinsPopUp.watchAd.onClick.subscribeForOneEvent(_ => {
          freeCoinsPopUp.gameObject.SetActive(false);
          var res = showAdToDoubleCoin(coins);
          res.onComplete(__ => close());
        });

        fut.onComplete(_ => {
          watchSub.unsubscribe();
          closeSub.unsubscribe();
        });

        freeCoinsPopUp.gameObject.SetActive(true);
        // From() animates from zero up to the popup's current scale, which makes it pop in.
        freeCoinsPopUp.transform.DOScale(Vector3.zero, 0.33f)
          .From()
          .Play();
        return fut;
      }

      protected override ScreenEvent onHomeClicked => ScreenEventHomeClicked.instance;

      /// <summary>
      /// Restarts the counter at 0 and tweens it to the given amount over 330 ms. For example, 75
      /// coins count up from 0 to 75, and the future completes when the tween ends.
      /// </summary>
      protected Future<Unit> coinTimer(LevelCompletedData data, int coins) {
        Promise<Unit> promise;
        var future = Future<Unit>.async(out promise);

        currencyCurrent.value = 0;
        numbers.Add(new LinearTweenData(currencyCurrent, coins, 330.milli(),
          () => promise.complete(Unit.instance)));
        return future;
      }

      /// <summary>
      /// Exceptions are logged, not rethrown, and the returned future is already successful.
      /// Callers therefore never wait on particles. The log records whether winningsBox is null and
      /// whether backing is still a live Unity object.
      /// </summary>
      protected Future<Unit> setParticleSystemsActive(bool value) {
        try {
          winningsBox.openingFlash.gameObject.SetActive(value);
          winningsBox.openingFlashBang.gameObject.SetActive(value);
          if (value) {
            winningsBox.openingFlash.Play();
            winningsBox.openingFlashBang.Play();
          }
          else {
            winningsBox.openingFlash.Stop();
            winningsBox.openingFlashBang.Stop();
          }
        }
        catch (Exception e) {
          Log.error($"Error when activating/deactivating particles {nameof(winningsBox)} {winningsBox == null}"
            + $", {nameof(LevelFinishedScreenWithCoins)} {(bool) backing}", e);
        }

        return Future<Unit>.successful(Unit.instance);
      }

      /// <summary>
      /// Starts the opening flash at once. After 0.25s it sets the closed box and the glitter as
      /// requested, then completes after a further prizePopDelay seconds. The workflow passes
      /// (false, true, 0): the closed box is hidden, glitter is on, and there is no extra wait.
      /// </summary>
      protected virtual Future<Unit> openWinningBox(
        bool closedBoxActive, bool glitterActive, float prizePopDelay
      ) {
        Promise<Unit> promise;
        var future = Future<Unit>.async(out promise);

        setParticleSystemsActive(true);

        ASync.WithDelay(0.25f, () => {
          winningsBox.boxClosed.gameObject.SetActive(closedBoxActive);
          winningsBox.glitter.gameObject.SetActive(glitterActive);
          winningsBox.openingFlashBang.gameObject.SetActive(glitterActive);
          winningsBox.glitter.Play();

          ASync.WithDelay(prizePopDelay, () => promise.tryComplete(Unit.instance));
        });

        return future;
      }

      /// <summary>
      /// Reports the button render with the current ad availability. If an ad is available and the
      /// cooldown is over, the step waits for the free-coins popup. If the cooldown is still
      /// running, it shows the button with its countdown and completes at once. With no ad
      /// available it completes at once.
      /// </summary>
      protected virtual Future<Unit> currencyBoxOpened(CurrencyWinnings currencyWinnings) {
        Promise<Unit> promise;
        var future = Future<Unit>.async(out promise);

        var available = gameCoins.incentivizedAdAvailable.value;
        analytics.report(new AE_LORVARELAds_IncentivizedButtonRender(available, "LevelFinishedScreenWithCoins"), false);
        if (available) {
          // Active only while the cooldown runs; when the popup is offered instead, its close
          // button re-activates the button.
          watchIncentivizedInit.setActive(!adCooldownFinished);
          if (adCooldownFinished) {
            showFreeCoinsPopup(currencyWinnings)
            .onComplete(_ =>
              promise.complete(Unit.instance)
            );
          }
          else {
            watchIncentivizedInit.animateIn();
            promise.complete(Unit.instance);
          }
        }
        else promise.complete(Unit.instance);

        return future;
      }

      /// <summary>
      /// Plays the box pop backwards. After the animation's duration, without its delay, it hides
      /// the box, car button and effects, signals onCoinsCounted, shows the rate-us dialog and the
      /// buttons, and completes.
      /// </summary>
      protected virtual Future<Unit> outro() {
        Promise<Unit> promise;
        var future = Future<Unit>.async(out promise);

        winningsBox.boxPopAnimation.DOPlayBackwards();
        particlesAnimating = true;

        ASync.WithDelay(winningsBox.boxPopAnimation.duration, () => {
          _onCoinsCounted.push(F.unit);
          particlesAnimating = false;
          winningsBox.gameObject.SetActive(false);
          winningsBox.carButton.gameObject.SetActive(false);
          backing.buttonDisable.gameObject.SetActive(false);
          setParticleSystemsActive(false);
          winningsBox.glitter.gameObject.SetActive(false);
          winningsBox.glitter.Stop();

          showRateUsDialog();
          showButtons();

          promise.complete(Unit.instance);
        });

        return future;
      }

      /// <summary>
      /// Gives a car only if at least one car is eligible and either this finish count is in the
      /// guaranteed list or a roll is at or below baseCarWinningChance. The guaranteed check comes
      /// first, so on those finishes no chance roll is made. With a chance of 0.1, about one other
      /// win in ten gives a car, picked uniformly.
      /// </summary>
      protected virtual Either<CarWinnings, CurrencyWinnings> getRandomWinnings(
        uint finishedTimes, LevelFinishRewards rewards, List<CarsSkinModel> eligibleCars,
        int currencyWinnings, Option<FinishPlace> placeFinishedOpt
      ) {
        if (eligibleCars.Count > 0
          && (rewards.guaranteedCarWinningAfter.Contains(finishedTimes)
            || random.NextDouble() <= rewards.baseCarWinningChance)) {
          return new Either<CarWinnings, CurrencyWinnings>(
            new CarWinnings(eligibleCars[random.Next(0, eligibleCars.Count)])
          );
        }

        return new Either<CarWinnings, CurrencyWinnings>(
          new CurrencyWinnings(currencyWinnings)
        );
      }

      /// <summary>
      /// Coins are distance times coinsPerUnit times (1 plus a random value from randomBar) times
      /// 30 divided by maxSpeed, floored. Example: 1000 units, 0.05 per unit, random 0.2 and
      /// maxSpeed 60 gives 50, then 60, then 1800, then 30.
      /// </summary>
      protected int generateCurrencyWinnings(float distance, float maxSpeed, LevelFinishRewards rewards) {
        return Mathf.FloorToInt(
          distance * rewards.coinsPerUnit
          * (1 + random.nextFloat(rewards.randomBar.from, rewards.randomBar.to))
          * 30 / maxSpeed
        );
      }

      /// <summary>
      /// Puts every prize element back to hidden so a new showing starts from a clean state.
      /// </summary>
      protected void hideAll() {
        backing.buttonDisable.gameObject.SetActive(false);
        backing.coinPile.SetActive(false);
        watchIncentivizedInit.setActive(false);
        winningsBox.boxClosed.gameObject.SetActive(false);
        winningsBox.gameObject.SetActive(false);
        winningsBox.freeCoinsPopup.gameObject.SetActive(false);
        winningsBox.coinsToClick.next.gameObject.SetActive(false);
      }

      /// <summary>
      /// The prize is granted here, before any animation: the car is unlocked permanently or the
      /// coins are added. The workflow afterwards only presents it.
      /// </summary>
      public override void prepareForShowing(
        LevelId levelId,
        LevelCompletedData data,
        Option<AdvancedLevelResult> advancedResult,
        bool firstPlayExperience
      ) {
        base.prepareForShowing(levelId, data, advancedResult, firstPlayExperience);
        currencyCurrent.value = 0;
        hideAll();
        levelWon = data.won;
        if (levelWon) {
          var rewards = config.levelFinishSettings;
          // Only cars still locked can be won. This list is built before the chosen car is
          // unlocked.
          var carsToUnlock = world.carsSkinModels.Where(c => !c.isUnlocked.value).ToList();
          var coinMultiplier = data.coinMultiplier.getOrElse(1.0f);
          // The cast truncates. For example, 30 coins with a multiplier of 1.5 gives 45, and 31
          // with 1.5 gives 46.
          var currencyWinnings =
            (int)(generateCurrencyWinnings(data.distance, data.maxSpeed, rewards) * coinMultiplier);

          winnings = new Winnings(getRandomWinnings(data.finishedTimes.value, rewards,
            carsToUnlock, currencyWinnings, data.finishPlaceOpt));

          winnings.value.voidFold(
            car => {
              winningsBox.carButton.setModel(car.car);
              car.car.unlockPermanently();
            }, currency => {
              gameCoins.coins += currency.fullAmount;
              // Keeps the credited amount, which is the same value that coinTimer later counts up
              // to.
              currencyTarget = currency.fullAmount;
            });

          backing.coinPile.SetActive(false);
          backing.buttonDisable.gameObject.SetActive(true);
          winningsBox.boxClosed.gameObject.SetActive(true);
          winningsBox.gameObject.SetActive(false);

          // Stored rather than run; onBecomeActive starts it. zip runs the timer refresh and the
          // star display together, and the next step waits for both.
          workflow = () => showCompleteScreen().flatMap(_ =>
            refreshTimers(data).zip(showStars(), (__, ___) => Unit.instance)
            .flatMap(__ => changeStarsState(false))
            .flatMap(__ => hideBackground())
            .flatMap(__ => showAddIfNotTest(data.testModeRestart))
            .flatMap(__ => showWinningBox())
            .flatMap(__ => {
              // Pushed before the box opens so listeners learn the prize as the opening starts.
              _onBoxOpened.push(winnings.value);
              return openWinningBox(false, true, 0);
            })
            .flatMap(__ => winnings.value.fold(
              carWinnings => showCarWin(carWinnings).flatMap(___ => showCompleteScreen())
                             .flatMap(___ => changeStarsState(true)),
              coinWin => showCoinsWin().flatMap(___ => showCompleteScreenWithCoins())
                         .flatMap(___ => changeStarsState(true))
                         .flatMap(___ => coinTimer(data, coinWin.fullAmount))
                         .flatMap(___ => currencyBoxOpened(coinWin))
            ))
            .flatMap(__ => outro()));
        }
        else {
          // A lost level skips the box entirely.
          workflow = () => showFailedScreen().flatMap(_ => refreshTimers(data))
            .flatMap(__ => showInterstitialAndButtonsAndRateUs());
        }
      }

      /// <summary>
      /// Starts the interstitial without waiting for it, so the chain continues at once. In
      /// test-mode restarts no ad is shown.
      /// </summary>
      protected Future<Unit> showAddIfNotTest(bool testMode) {
        if (!testMode)
          showInterstitialAd();

        return Future<Unit>.successful(Unit.instance);
      }

      /// <summary>
      /// Shows the coin pile before the base complete screen, so coin prizes display it and car
      /// prizes do not.
      /// </summary>
      protected Future<Unit> showCompleteScreenWithCoins() {
        backing.coinPile.SetActive(true);

        return showCompleteScreen();
      }

      /// <summary>
      /// Returning true while the box animates reports the back press as handled, so back is
      /// blocked.
      /// </summary>
      public override bool handleBack() {
        return particlesAnimating || base.handleBack();
      }

      public override void onBecomeActive() {
        base.onBecomeActive();
        // Relies on prepareForShowing having set workflow first; each activation starts the whole
        // chain again.
        workflow();
      }

      // ReSharper disable once MemberCanBePrivate.Global
      public void resetCooldownTimer() =>
        nextAdAvailableAt.value = DateTime.Now + finishRewardedCooldown;
    }
  }
}
