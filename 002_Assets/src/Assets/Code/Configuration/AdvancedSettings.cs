/*
 * Holds immutable fuel settings read from config: a maximum fuel amount, a fuel wait and a
 * free-refills flag, with a ToString that lists them.
 */
using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;

namespace Assets.Code.Configuration {
  [PublicAPI] public struct AdvancedSettings {
    public readonly int maxFuel;
    public readonly Duration fuelWait;
    public readonly bool freeRefills;

    /// <summary>
    /// fuel-wait-seconds is read as an int and converted with Duration.fromSeconds, so fractional
    /// seconds cannot be configured. All three keys come from the same config object.
    /// </summary>
    public static readonly Config.Parser<AdvancedSettings> parser =
      Config.configParser.flatMapTry((_, cfg) => new AdvancedSettings(
        cfg.getInt("max-fuel"), Duration.fromSeconds(cfg.getInt("fuel-wait-seconds")),
        cfg.getBool("free-refills")
      ));

    public AdvancedSettings(int maxFuel, Duration fuelWait, bool freeRefills) {
      this.maxFuel = maxFuel;
      this.fuelWait = fuelWait;
      this.freeRefills = freeRefills;
    }

    public override string ToString() {
      return $"{nameof(AdvancedSettings)}[" +
             $"{nameof(maxFuel)}: {maxFuel}, " +
             $"{nameof(fuelWait)}: {fuelWait}, " +
             $"{nameof(freeRefills)}: {freeRefills}, " +
             "]";
    }
  }
}
