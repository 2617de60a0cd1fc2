/*
 * Keeps the set of unlocked items as PonyItemData values and mirrors it into one '|'-joined player
 * prefs string under the given name. The constructor loads the set, and unlock writes it back only
 * when the item is new.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;
using Logger = com.beltelor.LORVARELLib.Logger.Log;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;

namespace Assets.Code.Pony
{
  public class PonyUnlockables
  {
    private readonly string prefsName;
    private readonly HashSet<PonyItemData> unlockedItems =
      new HashSet<PonyItemData>();

    public PonyUnlockables(string prefsName)
    {
      this.prefsName = prefsName;
      loadPrefs();
    }

    public bool isUnlocked(PonyItemData item)
    {
      return unlockedItems.Contains(item);
    }

    public void unlock(PonyItemData item)
    {
      if (!unlockedItems.Contains(item))
      {
        unlockedItems.Add(item);
        savePrefs();
      }
    }

    private void loadPrefs()
    {
      var data = PlayerPrefs.GetString(prefsName, "");
      try
      {
        // Empty entries are dropped, so a missing or empty pref gives an empty set. Entries are
        // parsed lazily inside the loop, so on a bad entry the ones before it stay unlocked and
        // the rest are skipped.
        var datas = data.Split(new[] {'|'}, StringSplitOptions.RemoveEmptyEntries).Select(item => new PonyItemData(item));
        foreach (var d in datas)
        {
          unlockedItems.Add(d);
        }
      }
      catch (Exception e)
      {
        Logger.error("Failed parsing PonyUnlockables. data: " + data);
        if (Logger.isDebug) Logger.error(e);
      }
    }

    private void savePrefs()
    {
      var data = string.Join("|", unlockedItems.Select(it => it.serialize()).ToArray());
      PlayerPrefs.SetString(prefsName, data);
      PlayerPrefs.Save();
    }
  }
}
