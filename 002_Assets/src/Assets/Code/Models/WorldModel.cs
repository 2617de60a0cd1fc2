using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;

namespace Assets.Code.Models {
  /// <summary>
  /// A world's state: its progress and whether it is unlocked, kept in prefs under the world's
  /// prefix, and the cars it offers.
  /// </summary>
  public class WorldModel {
    public readonly WorldBinding binding;
    public readonly IPrefStoredPurchase purchaseInfo;
    public readonly ImmutableArray<CarsSkinModel> carsSkinModels;
    /// <summary>How many levels are completed; the next one is the first not completed.</summary>
    public readonly IRxRef<int> levelsCompleted;
    public readonly IRxRef<int> totalStars;
    readonly RxRef<bool> permanentlyUnlocked, _isUnlocked = new RxRef<bool>(false);

    public IRxVal<bool> isUnlocked => _isUnlocked;

    public WorldModel(
      IPrefStoredPurchaseProvider iab, WorldBinding binding, ImmutableArray<CarsSkinModel> unlockedCars,
      ImmutableArray<CarsSkinModel> cModels, CyteRo analytics
    ) {
      this.binding = binding;
      // The world's level data (its advanced achievements by level) is read once, here.
      binding.init();
      carsSkinModels = unlockedCars.Concat(cModels).Distinct().ToImmutableArray();
      levelsCompleted = PrefVal.player.integer($"world-levels|{binding.prefix}", 0).toRxRef();
      totalStars = PrefVal.player.integer($"world-stars|{binding.prefix}", 0).toRxRef();
      permanentlyUnlocked = PrefVal.player.boolean($"world-permanent|{binding.prefix}", false).toRxRef();
      purchaseInfo = iab.getPurchase(binding.iapData.skuForCurrentPlatform);
      // A purchase or a permanent unlock unlocks the world; unlockTemporary alone is not saved.
      purchaseInfo.everBeenPurchased.subscribe(purchased => { if (purchased) unlockTemporary(); });
      permanentlyUnlocked.subscribe(unlocked => { if (unlocked) unlockTemporary(); });
    }

    public void unlockTemporary() => _isUnlocked.value = true;
    public void unlockPermanently() => permanentlyUnlocked.value = true;

    public override string ToString() => $"{nameof(WorldModel)}({binding.prefix})";
  }
}
