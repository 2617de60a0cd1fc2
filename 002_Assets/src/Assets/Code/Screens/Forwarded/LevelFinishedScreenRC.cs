/*
 * On a win, shows a trophy box for the finishing place with an in-and-out animation before the
 * inherited reward workflow runs. It also rebuilds currency winnings using that trophy's
 * multiplier. The box's sibling index and background alpha are captured once in the constructor
 * and restored on every prepare. The trophy sequence is wrapped around the current workflow, so
 * prepareForShowing must run before the workflow is invoked.
 */
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.LevelFinish;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using Assets.Code.Screens.Events;

namespace Assets.Code.Screens.Forwarded {
  public class LevelFinishedScreenRC : LevelFinishedScreenWithCoins {
    [SerializeField, NotNull] WinningBoxRc winningBoxRc;

    /// <summary>
    /// The config is cast to FKRsGameConfig, so a config of any other type throws
    /// InvalidCastException here.
    /// </summary>
    public override LevelFinishedScreenBase.Init createScreen(
      IObserver<ScreenEvent> eventStream, WorldModel world, IGameSpecificConfig config, CyteRo analytics,
      Option<GameCoinsModel> coinsModelOpt
    ) => new Init(this, eventStream, world, (FKRsGameConfig) config, analytics, coinsModelOpt);

    public class Init : LevelFinishedScreenWithCoins.Init {
      readonly LevelFinishedScreenRC backing;
      readonly int siblingIndex;
      readonly float backgroundAlpha;

      public Init(
        LevelFinishedScreenRC backing, IObserver<ScreenEvent> eventStream, WorldModel world, FKRsGameConfig config,
        CyteRo analytics, Option<GameCoinsModel> coinsModelOpt
      ) : base(backing, eventStream, world, config, analytics, coinsModelOpt) {
        this.backing = backing;
        // winningBoxRc reads through backing, so backing must be assigned on the line above first.
        backgroundAlpha = winningBoxRc.background.color.a;
        siblingIndex = winningBoxRc.transform.GetSiblingIndex();
      }

      WinningBoxRc winningBoxRc => backing.winningBoxRc;

		public override void prepareForShowing(
		  LevelId levelId, LevelCompletedData data, Option<AdvancedLevelResult> advancedResult,
		  bool firstPlayExperience
		) {
		  base.prepareForShowing(levelId, data, advancedResult, firstPlayExperience);
		  hideAll();
		  if (data.won) {
			winningBoxRc.transform.SetSiblingIndex(siblingIndex);
			winningBoxRc.background.applyAlpha(backgroundAlpha);
			// The image stays disabled unless a trophy exists for the place; showTrophy reads this
			// flag to decide when the place text animates.
			winningBoxRc.placeTrophy.enabled = false;
			winningBoxRc.transform.localScale = Vector3.one;
			winningBoxRc.placeText.text = "";
			foreach (var place in data.finishPlaceOpt) {
			  winningBoxRc.placeTextAnimation.gameObject.SetActive(true);
			  winningBoxRc.placeText.text = place.place.ToString();
			  foreach (var trophy in winningBoxRc.trophies.trophyByPlace(place)) {
				winningBoxRc.placeTrophy.sprite = trophy.trophySprite;
				winningBoxRc.placeTrophy.enabled = true;
			  }
			}
			// The old workflow is captured first so the new closure calls it rather than itself.
			// The trophy stays shown 600 ms past its animations, then reverses.
			var baseWorkflow = workflow;
			workflow = () => showTrophy(600.millis())
			  .flatMap(_ => hideTrophy())
			  .flatMap(_ => baseWorkflow());
		  }
		}

      protected override Either<CarWinnings, CurrencyWinnings> getRandomWinnings(uint finishedTimes, LevelFinishRewards rewards, List<CarsSkinModel> eligibleCars, int currencyWinnings, Option<FinishPlace> placeFinishedOpt) {
        var baseWinnings = base.getRandomWinnings(finishedTimes, rewards, eligibleCars, currencyWinnings, placeFinishedOpt);
        foreach (var currency in baseWinnings.rightValue) {
          foreach (var place in placeFinishedOpt) {
            var amount = currency.amount;
            var trophies = winningBoxRc.trophies;
            var trophyByPlace = trophies.trophyByPlace(place);
            // Only a currency result with a known place is rebuilt, with multiplier 1 when no
            // trophy matches. Car winnings or a missing place return the base result unchanged.
            return new Either<CarWinnings, CurrencyWinnings>(new CurrencyWinnings(amount, trophyByPlace.fold(1, tr => tr.multiplier), winningBoxRc.denominator));
          }
        }
        return baseWinnings;
      }

      Future<Unit> showTrophy(Duration showTrophyTime) {
        // Without a trophy sprite, the place text animates alongside the trophy; otherwise it
        // starts after the trophy animation ends.
        var showText = !winningBoxRc.placeTrophy.enabled;

        winningBoxRc.gameObject.SetActive(true);
        winningBoxRc.trophyAnimation.DORestart();
        winningBoxRc.placeTextAnimation.gameObject.SetActive(false);

        if (showText) textAnimation();
        return Future.fromCoroutine(showTrophyAnimations(showTrophyTime, showText));
      }

      System.Collections.IEnumerator showTrophyAnimations(Duration showTrophyTime, bool showTextAtWithMainAnimation) {
        yield return new WaitForSeconds(winningBoxRc.trophyAnimation.duration);
        if (!showTextAtWithMainAnimation) textAnimation();
        // Example: a 0.5 s trophy animation, 0.3 s text and 600 ms start reversal at 1.4 s and
        // hide the box at 1.9 s.
        yield return new WaitForSeconds(winningBoxRc.placeTextAnimation.duration + showTrophyTime.seconds);
        winningBoxRc.trophyAnimation.DOPlayBackwards();
        yield return new WaitForSeconds(winningBoxRc.trophyAnimation.duration);
        winningBoxRc.gameObject.SetActive(false);
      }
      void textAnimation() {
        winningBoxRc.placeTextAnimation.gameObject.SetActive(true);
        winningBoxRc.placeTextAnimation.DORestart(false);
      }
      /// <summary>
      /// The chained workflow continues one trophy-animation duration after this reverse starts.
      /// </summary>
      Future<Unit> hideTrophy() {
        winningBoxRc.trophyAnimation.DOPlayBackwards();
        return Future.delay(Duration.fromSeconds(winningBoxRc.trophyAnimation.duration), F.unit);
      }
    }
  }
}
