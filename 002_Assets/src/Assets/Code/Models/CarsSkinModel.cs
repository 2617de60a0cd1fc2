/*
 * Tracks whether a car skin is usable, keeping one model per CarSprites prefab in a static cache.
 * Its isUnlocked flag turns true when the store reports the skin's product as ever purchased, or
 * when the permanent unlock saved in player prefs is set. The flag itself is not saved, so
 * unlockTemporary lasts only as long as this instance.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using Logger = com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Data;

namespace Assets.Code.Models
{
  public class CarsSkinModel {
    private static readonly Dictionary<CarSprites, CarsSkinModel> cache =
      new Dictionary<CarSprites, CarsSkinModel>();

    /// <summary>
    /// The provider is used only the first time a prefab is seen; later calls return the cached
    /// model and ignore iab.
    /// </summary>
    public static CarsSkinModel a(IPrefStoredPurchaseProvider iab, CarSprites prefab) {
      return cache.getOrUpdate(prefab, () => new CarsSkinModel(iab, prefab));
    }

    public readonly IAP iapData;
    public readonly IPrefStoredPurchase purchaseInfo;
    public RxRef<bool> _isUnlocked = new RxRef<bool>(false);
    private readonly RxRef<bool> permanentlyUnlocked;
    public CarSprites prefab;
    public readonly WorldCarType[] types;

    public IRxVal<bool> isUnlocked { get { return _isUnlocked; } }

    private CarsSkinModel(IPrefStoredPurchaseProvider iab, CarSprites prefab) {
      this.prefab = prefab;
      types = prefab.types;

      // The permanent unlock is stored under the Android SKU even though the purchase lookup below
      // uses the SKU for the current platform.
      permanentlyUnlocked = PrefVal.player.boolean("car-permanent|" + prefab.iapData.androidSku, false).toRxRef();
      iapData = prefab.iapData;
      purchaseInfo = iab.getPurchase(prefab.iapData.skuForCurrentPlatform);
      purchaseInfo.everBeenPurchased.subscribe(purchased => {
        if (purchased) unlockTemporary();
      });
      permanentlyUnlocked.subscribe(unlocked => {
        if (unlocked) unlockTemporary();
      });
    }

    public void unlockTemporary() => _isUnlocked.value = true;

    public void unlockPermanently() {
      permanentlyUnlocked.value = true;
    }
  }
}
