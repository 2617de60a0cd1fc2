/*
 * Tappable coin whose child transform moves along the path while the root stays put.
 */
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.LevelFinish {
  public class CoinToClick : MonoBehaviour {
    [NotNull] public Transform forMovingLocally;
  }
}
