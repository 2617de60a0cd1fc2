/*
 * Holds one persisted string set per analytics service in a single shared instance. A small struct
 * records which services a piece of data was submitted to. Each set's PlayerPrefs key carries a v3
 * suffix, and creating the set deletes the two older keys for that service first.
 */
using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Data;
using UnityEngine;

namespace com.beltelor.ObroVia.Analytics {
  public class CyteRoSettings {
    /// <summary>
    /// This runs once per set, when the static instance is built. The two older keys are therefore
    /// deleted on every app start, before the v3 value is bound as a nullable hash set.
    /// </summary>
    static PrefVal<ImmutableHashSet<string>> init(string name) {
      PlayerPrefs.DeleteKey($"CyteRoSettings_{name}_whitelist");
      PlayerPrefs.DeleteKey($"CyteRoSettings_{name}_whitelist_v2");
      return PrefVal.player.hashSet(
        $"CyteRoSettings_{name}_whitelist_v3", SerializedRW.str, canBeNull: true
      );
    }

    /// <summary>
    /// Each service keeps its own key: CyteRoSettings_GA_whitelist_v3 and
    /// CyteRoSettings_firebase_whitelist_v3.
    /// </summary>
    public readonly PrefVal<ImmutableHashSet<string>> gaWhitelist = init("GA");
    public readonly PrefVal<ImmutableHashSet<string>> firebaseWhitelist = init("firebase");

    CyteRoSettings() { }

    public static readonly CyteRoSettings instance = new CyteRoSettings();
  }

  // What analytic services have we submitted this data to?
  public struct CyteRoReport {
    public readonly bool gaSubmitted;
    public readonly bool firebaseSubmitted;
    public readonly bool flurrySubmitted;

    public CyteRoReport(
      bool gaSubmitted, bool firebaseSubmitted, bool flurrySubmitted
    ) {
      this.gaSubmitted = gaSubmitted;
      this.firebaseSubmitted = firebaseSubmitted;
      this.flurrySubmitted = flurrySubmitted;
    }
  }
}
