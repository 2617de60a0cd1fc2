/*
 * Holder of win-screen references: coin pile texts, the won-car button, the closed box, the pop
 * animation, particle effects, the coin clicker and the free-coins popup, plus coinsToSpawn.
 */
using com.beltelor.LORVARELLib.Concurrent;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace Assets.Code.Screens.LevelFinish {
  public class WinningsBox: MonoBehaviour {
      [NotNull] public Text leftPileText;
      [NotNull] public Text rigthPileText;
      [NotNull] public CarButtonWon carButton;
      [NotNull] public GameObject boxClosed;
      [NotNull] public DOTweenAnimation boxPopAnimation;
      [NotNull] public ParticleSystem openingFlash;
      [NotNull] public ParticleSystem openingFlashBang;
      [NotNull] public ParticleSystem glitter;

      [NotNull] public CoinClicker coinsToClick;
      [NotNull] public FreeCoinsPopup freeCoinsPopup;
      
      /// <summary>
      /// Public and uninitialized, so it is 0 unless set in the inspector or assigned elsewhere.
      /// </summary>
      public int coinsToSpawn;
  }
}
