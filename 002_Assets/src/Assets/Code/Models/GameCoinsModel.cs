using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>The player's coins, kept in prefs, and whether a rewarded ad can be shown.</summary>
  public class GameCoinsModel {
    public readonly IRxRef<int> coinsRx = PrefVal.player.integer("game-coins", 0).toRxRef();
    public readonly IRxVal<bool> incentivizedAdAvailable;

    public GameCoinsModel(IRxVal<bool> incentivizedAdAvailable) {
      this.incentivizedAdAvailable = incentivizedAdAvailable;
    }

    public int coins { get => coinsRx.value; set => coinsRx.value = value; }
  }
}
