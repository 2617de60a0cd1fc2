using System;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.ObroVia.AdNetworks;

namespace Assets.Code.Screens.Forwarded {
  using com.beltelor.LORVARELLib.Reactive;

  /// <summary>The steps the level finished screens with coins chain into their workflow.</summary>
  public partial class LevelFinishedScreen {
    public partial class Init {
      /// <summary>Run when the screen becomes active by the screens that set it in prepareForShowing.</summary>
      protected Fn<Future<Unit>> workflow = () => Future<Unit>.successful(Unit.instance);
      protected readonly LinearTweens numbers = new LinearTweens();
      protected readonly Subject<CarsSkinModel> _selectNewCar = new Subject<CarsSkinModel>();
      /// <summary>A won car the player chose to play with.</summary>
      public IObservable<CarsSkinModel> selectNewCar => _selectNewCar;
      /// <summary>The ads the screen shows; none until it is set.</summary>
      public Future<LORVARELAds> ads = Future<LORVARELAds>.unfulfilled;

      static Future<Unit> done => Future<Unit>.successful(Unit.instance);

      protected Future<Unit> showCompleteScreen() {
        backing.title.text = "Level completed!";
        return done;
      }

      protected Future<Unit> showFailedScreen() {
        backing.title.text = "Level failed";
        return done;
      }

      protected Future<Unit> refreshTimers(LevelCompletedData data) => done;
      protected Future<Unit> showStars() => done;
      protected Future<Unit> changeStarsState(bool active) => done;
      protected Future<Unit> hideBackground() => done;

      protected void showInterstitialAd() => ads.onComplete(a => a.showInterstitial(backing.name));

      protected Future<Option<IncentivizedAdResult>> showIncentivizedAd() =>
        ads.map(a => a.showIncentivized(backing.name));

      protected void showRateUsDialog() {}

      protected void showButtons() {
        backing.home.gameObject.SetActive(true);
        backing._restart.gameObject.SetActive(true);
      }

      protected Future<Unit> showInterstitialAndButtonsAndRateUs() {
        showInterstitialAd();
        showButtons();
        showRateUsDialog();
        return done;
      }
    }
  }
}
