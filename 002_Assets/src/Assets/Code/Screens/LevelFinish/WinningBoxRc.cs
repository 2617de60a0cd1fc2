/*
 * Holds the win-box animations, the place text, the trophy and background images, and per-place
 * trophy data set in the inspector. Trophies maps finishing places 1, 2 and 3 to their data and
 * returns none for any other place. denominator always reads the first-place multiplier, whatever
 * place was reached.
 */
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Functional;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.Code.Screens.LevelFinish {
  public class WinningBoxRc : MonoBehaviour {
    [NotNull] public DOTweenAnimation placeTextAnimation;
    [NotNull] public DOTweenAnimation trophyAnimation;

    [NotNull] public Text placeText;
    [NotNull] public Image placeTrophy;
    [NotNull] public Image background;
    
    [SerializeField, FormerlySerializedAs("trophies")]
    private Trophies _trophies;

    public Trophies trophies => _trophies;
    /// <summary>
    /// Taken from first place only; an unset multiplier serializes as 0.
    /// </summary>
    public int denominator => trophies.first.multiplier;
    
    [System.Serializable]
    public struct Trophies {
      /// <summary>
      /// FormerlySerializedAs lets values saved under "first" still load into _first; the same
      /// holds for the other renamed fields.
      /// </summary>
      [SerializeField, FormerlySerializedAs("first")]
      private TrophyData _first;
      [SerializeField, FormerlySerializedAs("second")]
      private TrophyData _second;
      [SerializeField, FormerlySerializedAs("third")]
      private TrophyData _third;

      public TrophyData first => _first;
      public TrophyData second => _second;
      public TrophyData third => _third;

      /// <summary>
      /// Only places 1 to 3 have data, so place 4 or 0 gives none, and callers must handle a finish
      /// without a trophy.
      /// </summary>
      public Option<TrophyData> trophyByPlace(FinishPlace place) {
        switch (place.place) {
          case 1:
            return F.some(_first);
          case 2:
            return F.some(_second);
          case 3:
            return F.some(_third);
          default:
            return F.none<TrophyData>();
        }
      }
    }

    [System.Serializable]
    public struct TrophyData {
      [SerializeField, NotNull, FormerlySerializedAs("trophySprite")]
      private Sprite _trophySprite;
      [SerializeField, NotNull, FormerlySerializedAs("multiplierSprite")]
      private Sprite _multiplierSprite;
      /// <summary>
      /// A plain int with no range check; it stays 0 unless set in the inspector.
      /// </summary>
      [SerializeField, FormerlySerializedAs("multiplier")]
      private int _multiplier;
      
      public Sprite trophySprite => _trophySprite;
      public Sprite multiplierSprite => _multiplierSprite;
      public int multiplier => _multiplier;
    }
  }
}
