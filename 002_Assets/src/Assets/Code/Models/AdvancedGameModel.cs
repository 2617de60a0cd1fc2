/*
 * Keeps a fuel counter for the advanced game type in player prefs; the counter regains one unit
 * per fuelWait interval up to maxFuel. The constructor loads fuel and the last refill time, clamps
 * fuel, and starts a coroutine that checks every second. It also watches fuel changes so the timer
 * restarts when fuel first drops below full. Callers spend and add fuel through useFuel, gotFuel
 * and fullRefill, and read the countdown from timeTillRefill.
 */
using System;
using System.Collections;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Models
{
  public class AdvancedGameModel
  {
    private const string PREFIX = "advanced|";

    private static readonly WaitForSeconds oneSecond = new WaitForSeconds(1);

    private readonly RxRef<int> _currentFuel;

    private readonly RxRef<DateTime> lastReFill;

    public IRxVal<int> currentFuel { get { return _currentFuel; } }

    public readonly int maxFuel;
    public readonly Duration fuelWait;

    public bool rewardFuelOnWin { get { return false; } }

    public readonly bool freeRefills;

    public readonly Assets.Code.GameType.DataForGameTypeAdvanced gameData;
    public AdvancedGameModel(Assets.Code.Configuration.AdvancedSettings gameConfig, Assets.Code.GameType.DataForGameTypeAdvanced gameData)
    {
      this.gameData = gameData;
      maxFuel = gameConfig.maxFuel;
      fuelWait = gameConfig.fuelWait;
      freeRefills = gameConfig.freeRefills;

      _currentFuel = PrefVal.player.integer("advanced|fuel", maxFuel).toRxRef();
      // A stored value above maxFuel is cut down to it. This write happens before the change
      // handler below is attached, so it does not touch lastReFill.
      if (_currentFuel.value > maxFuel)
      {
        _currentFuel.value = maxFuel;
      }
      lastReFill = PrefVal.player.dateTime("advanced|lastRefill", new DateTime(2000, 1, 1)).toRxRef();

      ASync.StartCoroutine(tick());

      // When the change pair is (maxFuel, maxFuel - 1), the timer restarts from now. Without this,
      // the wait would be measured from the older lastReFill, which stops moving while fuel is
      // full, and the unit would come back at once.
      _currentFuel.changes().subscribe(t =>
      {
        if (t._1 == maxFuel && t._2 == maxFuel - 1)
        {
          lastReFill.value = DateTime.Now;
        }
      });
    }

    private IEnumerator tick()
    {
      while (true)
      {
        yield return oneSecond;
        while (_currentFuel.value < maxFuel)
        {
          // Catches up one unit per loop. With fuelWait 60 s and 150 s since lastReFill, the loop
          // adds 2 fuel, moving lastReFill 60 s each time, then breaks with 30 s left. Moving
          // lastReFill by whole intervals rather than setting it to now keeps the leftover
          // seconds.
          float leftWaitSeconds = fuelWait.seconds - Mathf.CeilToInt((float)(DateTime.Now - lastReFill.value).TotalSeconds);
          if (leftWaitSeconds <= 0)
          {
            lastReFill.value += new TimeSpan(0, 0, (int)fuelWait.seconds);
            _currentFuel.value++;
          }
          else
          {
            break;
          }
        }
      }
    }

    public void useFuel()
    {
      _currentFuel.value--;
    }

    public void gotFuel()
    {
      if (_currentFuel.value < maxFuel) _currentFuel.value++;
    }

    public void fullRefill()
    {
      _currentFuel.value = maxFuel;
    }


    public TimeSpan timeTillRefill()
    {
      // Goes negative once the interval has passed, and keeps falling while fuel is full because
      // lastReFill does not move then.
      return new TimeSpan(0, 0, (int)fuelWait.seconds) - (DateTime.Now - lastReFill.value);
    }
  }

  public class AdvancedLevelResult
  {
    public enum StarState { GOT_NOW, GOT_BEFORE, NEVER_GOT }

    public readonly StarState star1;
    public readonly StarState star2;
    public readonly StarState star3;
    public readonly StarState specialStar;
    public readonly bool newRecord;

    public AdvancedLevelResult(StarState star1, StarState star2, StarState star3, StarState specialStar, bool newRecord)
    {
      this.star1 = star1;
      this.star2 = star2;
      this.star3 = star3;
      this.specialStar = specialStar;
      this.newRecord = newRecord;
    }

    public static StarState calcStarState(bool completedBefore, bool completedNow)
    {
      // A star earned in this run reports GOT_NOW even if it was also earned before; (false,
      // false) gives NEVER_GOT.
      if (completedNow) return StarState.GOT_NOW;
      if (completedBefore) return StarState.GOT_BEFORE;
      return StarState.NEVER_GOT;
    }
  }
}
