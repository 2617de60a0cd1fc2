/*
 * Holds a pool of objects cloned from coinPrefab. The lazy value builds the pool on first access
 * to pool, not in the constructor.
 */
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using static com.beltelor.LORVARELLib.Functional.F;

public class CoinPool : MonoBehaviour {
  [SerializeField] GameObject coinPrefab;

  readonly LazyVal<GameObjectPool<GameObject>> _pool;
  public GameObjectPool<GameObject> pool => _pool.get;

  private CoinPool() {
    _pool = lazy(() => GameObjectPool.a(new GameObjectPool.Init<GameObject>($"{nameof(CoinPool)} Coins", () => Instantiate(coinPrefab))));
  }
}
