/*
 * Spawns a batch of tappable coins from a pool onto a layer, placing each near a spawn point with
 * random jitter and moving it around a shared closed path from its own starting waypoint. Tapping
 * a coin shrinks it, then adds one to coinsClicked, drops it from the tracked list and returns it
 * to the pool. Each tap subscription fires once and is held by the tracker. spawnCoinsToClick
 * resets the count and clears leftovers through cleanUpUnclickedCoins, which disposes pending
 * subscriptions and releases every untapped coin.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.validations;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;
using Path = DG.Tweening.Plugins.Core.PathCore.Path;

namespace Assets.Code.Screens.LevelFinish {
  public class CoinClicker : MonoBehaviour {
    [SerializeField, NotNull] private CoinsToClickPool clickedCoinPool = default;
    [SerializeField, NotNull] private Transform coinLayer = default;
    [SerializeField, NonEmpty] private List<Vector3> spawnPoints;
    [SerializeField, NotNull] private DOTweenPath path;
    [SerializeField, FormerlySerializedAs("next")] private UIClickForwarder _next;

    /// <summary>
    /// Jitter half-width in local units: Next(-range, range + 1) gives an inclusive spread, so 100
    /// yields offsets from -100 to 100.
    /// </summary>
    [SerializeField] private int range = 100;

    private readonly DisposableTracker tracker = new DisposableTracker();
    private readonly List<CoinToClick> coinObjects = new List<CoinToClick>();
    private readonly RxRef<int> _coinsClicked = new RxRef<int>(0);
    private readonly System.Random randomNumberGenerator = new System.Random();

    public UIClickForwarder next => _next;
    public IRxVal<int> coinsClicked => _coinsClicked;

    public void spawnCoinsToClick(int count) {
      _coinsClicked.value = 0;
      cleanUpUnclickedCoins();
      var vectors = path.wps.ToArray();
      for (var i = 0; i < count; i++) {
        var coin = clickedCoinPool.pool.borrow();
        coin.transform.SetParent(coinLayer);
        // Spawn points are reused in turn, so with 3 points and 5 coins the indices are 0, 1, 2,
        // 0, 1. The list must not be empty, or the modulo throws.
        var localOvalPoint = spawnPoints[i % spawnPoints.Count];
        coin.transform.localPosition =
          new Vector3(localOvalPoint.x + randomNumberGenerator.Next(-range, range + 1),
                      localOvalPoint.y + randomNumberGenerator.Next(-range, range + 1),
                      0);
        coin.transform.localScale = Vector3.one;
        var subscription = coin.gameObject.uiClick().subscribeForOneEvent(
          _ => {
            coin.transform.DOScale(Vector3.zero, 0.1f)
              .Play()
              .OnComplete(() => {
                             _coinsClicked.value++;
                             // The scale goes back to one before release, so a coin borrowed again
                             // is not invisible.
                             coin.transform.localScale = Vector3.one;
                             // The coin leaves the list so that cleanUpUnclickedCoins does not
                             // release it a second time.
                             coinObjects.Remove(coin);
                             clickedCoinPool.pool.release(coin);
                           });
          });
        tracker.track(subscription);
        // The random start offset is in [0, wps length), so coins on the same path are spread out
        // instead of moving in lockstep.
        addPath(vectors, randomNumberGenerator.Next(vectors.Length), coin);
        coinObjects.Add(coin);
      }
    }

    /// <summary>
    /// The coin itself keeps its spawn position; only its child forMovingLocally follows the
    /// looping path, the one a coin from the pool had before being killed.
    /// </summary>
    private static void addPath(Vector3[] pathVectors, int pushVectorBy, CoinToClick coin) {
      var translatedVector = shiftVector(pathVectors, pushVectorBy);
      // A pooled coin may still be running its looping path from an earlier use, so that tween is
      // killed before a new one starts.
      coin.forMovingLocally.DOKill();
      coin.forMovingLocally.localPosition = pathVectors[0];
      // One lap takes 5 seconds; -1 loops it forever, and Restart begins each loop at the first
      // shifted waypoint.
      var tween = coin.forMovingLocally.DOLocalPath(translatedVector, 5f, PathType.CatmullRom, PathMode.Full3D, 20)
          .SetLoops(-1, LoopType.Restart)
          .SetUpdate(UpdateType.Normal)
          .SetEase(Ease.Linear);
      // A closed path joins the last waypoint back to the first, so the loop has no jump.
      tween.plugOptions.isClosedPath = true;
      tween.plugOptions.orientType = OrientType.None;
      tween.Play();
    }

    private static Vector3[] shiftVector(Vector3[] pathToTranslate, int by) {
      var vectors = new Vector3[pathToTranslate.Length];
      for (var i = 0; i < pathToTranslate.Length; i++) {
        // This rotates the array left by 'by': for 4 points and by = 1 the result is p1, p2, p3,
        // p0.
        vectors[i] = pathToTranslate[(i + by) % pathToTranslate.Length];
      }

      return vectors;
    }

    /// <summary>
    /// Returns the coins left untapped; tapped ones went back to the pool when they shrank away.
    /// </summary>
    public void cleanUpUnclickedCoins() {
      // Disposing drops the one-shot tap subscriptions of coins that were never tapped before they
      // go back to the pool.
      tracker.Dispose();
      foreach (var coin in coinObjects) {
        clickedCoinPool.pool.release(coin);
      }

      coinObjects.Clear();
    }
  }
}
