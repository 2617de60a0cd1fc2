/*
 * Holds how a finished level went. FinishPlace wraps a race place counted from 1.
 * LevelCompletedData holds the win, the place, the coin multiplier, the distance, the top speed
 * and the number of wins. LevelCompletedAdvancedData adds the back and front flip counts and
 * whether the run was perfect.
 */
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Models {
  /// <summary>A race place, from 1.</summary>
  public struct FinishPlace {
    /// <summary>
    /// Place 0 fits the type, but places count from 1.
    /// </summary>
    public readonly uint place;

    public FinishPlace(uint place) { this.place = place; }

    public override string ToString() => $"{nameof(FinishPlace)}({place})";
  }

  /// <summary>How a level ended, for the level finished screen.</summary>
  public class LevelCompletedData {
    public readonly bool won;
    /// <summary>
    /// This and coinMultiplier are Options, so readers must handle the case where no value was
    /// given.
    /// </summary>
    public readonly Option<FinishPlace> finishPlaceOpt;
    public readonly Option<float> coinMultiplier;
    public readonly float distance, maxSpeed;
    /// <summary>How many times the level was won, this time included.</summary>
    public readonly Ref<uint> finishedTimes;
    public readonly bool testModeRestart;

    public LevelCompletedData(
      bool won, Option<FinishPlace> finishPlaceOpt, Option<float> coinMultiplier, float distance, float maxSpeed,
      Ref<uint> finishedTimes, bool testModeRestart
    ) {
      this.won = won;
      this.finishPlaceOpt = finishPlaceOpt;
      this.coinMultiplier = coinMultiplier;
      this.distance = distance;
      this.maxSpeed = maxSpeed;
      this.finishedTimes = finishedTimes;
      this.testModeRestart = testModeRestart;
    }
  }

  /// <summary>The tricks of an advanced run.</summary>
  public class LevelCompletedAdvancedData {
    public readonly int backflips, frontflips;
    public readonly bool perfectRun;

    public LevelCompletedAdvancedData(int backflips, int frontflips, bool perfectRun) {
      this.backflips = backflips;
      this.frontflips = frontflips;
      this.perfectRun = perfectRun;
    }
  }
}
