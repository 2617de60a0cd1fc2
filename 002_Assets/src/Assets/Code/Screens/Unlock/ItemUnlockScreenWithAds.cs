using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

namespace Assets.Code.Screens.Unlock {
  /// <summary>An unlock screen that also knows the ads, for the screens that offer them.</summary>
  public abstract class ItemUnlockScreenWithAds : ItemUnlockScreen {
    /// <summary>The plain view: a title, "Buy" and "Buy all" with their prices.</summary>
    public static T create<T>(Transform parent, string name) where T : ItemUnlockScreenWithAds {
      var go = ScreenViews.panel(name, parent);
      go.SetActive(false);
      var s = go.AddComponent<T>();
      ScreenViews.text(go.transform, "Title", "Unlock");
      s._buyOneItem = ScreenViews.button(go.transform, "Buy", "Buy");
      s.oneItemPrice = ScreenViews.text(go.transform, "Price", "");
      s._buyAllContent = ScreenViews.button(go.transform, "BuyAll", "Buy all");
      s.allContentPrice = ScreenViews.text(go.transform, "AllPrice", "");
      return s;
    }

    public new abstract class Init : ItemUnlockScreen.Init {
      protected readonly Future<LORVARELAds> adsF;
      protected readonly CyteRo analytics;

      protected Init(ItemUnlockScreenWithAds backing, Future<LORVARELAds> adsF, CyteRo analytics, ScreensEnum type)
        : base(backing, type) {
        this.adsF = adsF;
        this.analytics = analytics;
      }
    }
  }
}
