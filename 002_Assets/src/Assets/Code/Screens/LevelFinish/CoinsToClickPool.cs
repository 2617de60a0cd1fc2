/*
 * Component that owns a pool of tappable coins, each cloned from a prefab set in the inspector.
 */
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.LevelFinish {
  public class CoinsToClickPool : MonoBehaviour {
    [SerializeField, NotNull] private CoinToClick coinPrefab = default;
    private readonly LazyVal<GameObjectPool<CoinToClick>> _pool;
    public GameObjectPool<CoinToClick> pool => _pool.get;

    /// <summary>
    /// The constructor only wraps the pool lazily, so Instantiate and coinPrefab are first used
    /// when pool is read, after Unity has filled in the serialized fields.
    /// </summary>
    private CoinsToClickPool() {
      _pool = F.lazy(() => GameObjectPool.a(
        new GameObjectPool.Init<CoinToClick>($"{nameof(CoinsToClickPool)} Coins to click",
          () => Instantiate(coinPrefab))));
    }
  }
}
