using System.Collections.Generic;
using com.beltelor.ObroVia.Purchases;
using UnityEngine;

namespace Assets.Code.Currency {
  /// <summary>The coin packs a game type sells.</summary>
  [CreateAssetMenu(menuName = "Currency Module")]
  public class CurrencyModule : ScriptableObject {
    public List<IAPWithAmountAndExtraAmount> buyCoins;
  }
}
