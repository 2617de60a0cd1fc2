using Assets.Code.Models;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using UnityEngine;

namespace Assets.Code.Screens.Unlock {
  /// <summary>The item unlock screen of a locked car: its price and buy buttons.</summary>
  public class CarUnlockScreen : ItemUnlockScreenWithAds {
    public class Init : ItemUnlockScreenWithAds.Init {
      readonly CarUnlockScreen backing;
      readonly IRxVal<CarsSkinModel> car;

      public Init(CarUnlockScreen backing, Future<LORVARELAds> adsF, CyteRo analytics, IRxVal<CarsSkinModel> car)
        : base(backing, adsF, analytics, ScreensEnum.CarUnlock) {
        this.backing = backing;
        this.car = car;
      }

      /// <summary>The one-item price follows whichever car is chosen when the screen opens.</summary>
      public override void onBecomeActive() {
        base.onBecomeActive();
        setItemPrice(car.value.purchaseInfo);
      }

      public override GameObject gameObject => backing.gameObject;
    }
  }
}
