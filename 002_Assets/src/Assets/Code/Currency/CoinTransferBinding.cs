using UnityEngine;

namespace Assets.Code.Currency {
  /// <summary>The view that coins fly through on their way to the coin counter.</summary>
  public class CoinTransferBinding : MonoBehaviour { }
}
