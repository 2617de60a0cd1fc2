/*
 * Unlock screen for a world, adding a coin purchase button and coin price label to the
 * ad-supported item unlock screen. Its Init hides the coin button at construction. Each time the
 * screen becomes active, it binds the item price to the currently selected world's purchase.
 */
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Unlock {
  public class WorldUnlockScreen : ItemUnlockScreenWithAds {
    [SerializeField] private UIClickForwarder _buyWithCoins;
    [SerializeField] private Text _coinPrice;

    /// <summary>The plain view of the unlock screens, with the coin button and the coin price.</summary>
    public static WorldUnlockScreen create(Transform parent) {
      var s = create<WorldUnlockScreen>(parent, "WorldUnlockScreen");
      s._buyWithCoins = ScreenViews.button(s.transform, "BuyWithCoins", "Buy with coins");
      s._coinPrice = ScreenViews.text(s.transform, "CoinPrice", "");
      return s;
    }

    /// <summary>
    /// Exposes the coin button and label so other code can show and fill them. Here they start
    /// hidden and empty.
    /// </summary>
    public class Init : ItemUnlockScreenWithAds.Init {
      private readonly WorldUnlockScreen backing;
      private readonly IRxVal<WorldModel> selectedWorld;

      public Init(
        WorldUnlockScreen backing,
        Future<LORVARELAds> adsF,
        CyteRo analytics, IRxVal<WorldModel> selectedWorld
      ) : base (backing, adsF, analytics, ScreensEnum.WorldUnlock) {
        this.backing = backing;
        this.selectedWorld = selectedWorld;
        backing._buyWithCoins.gameObject.SetActive(false);
        backing._coinPrice.text = "";
      }

      public UIClickForwarder buyWithCoins { get { return backing._buyWithCoins; } }
      public Text coinPrice { get { return backing._coinPrice; } }

      /// <summary>
      /// Also counts the coin button, so the screen has active buttons when only coins can buy the
      /// world.
      /// </summary>
      public override bool hasActiveButtons {
        get {
          return
            base.hasActiveButtons ||
            backing._buyWithCoins.gameObject.activeSelf
          ;
        }
      }

      /// <summary>
      /// The selected world is read on each activation, so opening the screen for another world
      /// rebinds the price. setItemPrice drops the earlier world's subscription.
      /// </summary>
      public override void onBecomeActive() {
        base.onBecomeActive();
        setItemPrice(selectedWorld.value.purchaseInfo);
      }

      public override GameObject gameObject { get { return backing.gameObject; } }
    }
  }
}
