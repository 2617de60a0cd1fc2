/*
 * Parses the ad waterfall settings from config: two controller durations and the ordered list of
 * networks to try. Each waterfall entry names one network and a repeat count. The parser expands
 * each entry into that many copies and then flattens them in order, so a network can take several
 * slots. networkEnabled only asks whether a network appears anywhere in that list.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;

namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  public class AdWaterfallControllerConfig {
    public readonly Duration adFetchTimeout;
    public readonly Duration resetMinPeriod;

    public AdWaterfallControllerConfig(Duration adFetchTimeout, Duration resetMinPeriod) {
      this.adFetchTimeout = adFetchTimeout;
      this.resetMinPeriod = resetMinPeriod;
    }

    public override string ToString() {
      return
        $"{nameof(AdWaterfallControllerConfig)}[" +
        $"{nameof(adFetchTimeout)}: {adFetchTimeout}, " +
        $"{nameof(resetMinPeriod)}: {resetMinPeriod}" +
        "]";
    }

    /// <summary>
    /// Both durations are read from the same config node, using the "ad-fetch-timeout" and
    /// "reset-min-period" keys.
    /// </summary>
    public static Config.Parser<AdWaterfallControllerConfig> parser =
      Config.configParser.flatMapTry((_, cfg) =>
        new AdWaterfallControllerConfig(
          adFetchTimeout: cfg.get("ad-fetch-timeout", Duration.configParser),
          resetMinPeriod: cfg.get("reset-min-period", Duration.configParser)
        )
      );
  }

  public struct AdWaterfallConfig {
    public readonly AdWaterfallControllerConfig controllerConfig;
    public readonly ImmutableList<AdNetwork> networks;

    public AdWaterfallConfig(AdWaterfallControllerConfig controllerConfig, ImmutableList<AdNetwork> networks) {
      this.controllerConfig = controllerConfig;
      this.networks = networks;
    }

    /// <summary>
    /// Returns a new struct that keeps controllerConfig and swaps only the network list.
    /// </summary>
    public AdWaterfallConfig withNetworks(ImmutableList<AdNetwork> networks) =>
      new AdWaterfallConfig(controllerConfig, networks);

    public override string ToString() {
      return
        $"{nameof(AdWaterfallConfig)}[" +
        $"{controllerConfig}, " +
        $"{nameof(networks)}: {networks.mkStringEnum(", ", "[", "]")}]";
    }

    /// <summary>
    /// True if the network fills at least one slot, no matter how many times it repeats.
    /// </summary>
    public bool networkEnabled(AdNetwork network) => networks.Contains(network);

    /// <summary>
    /// An entry with ad-net X and times 3 yields X, X, X, and times 0 yields nothing.
    /// Enumerable.Repeat throws ArgumentOutOfRangeException for a negative count.
    /// </summary>
    public static readonly Config.Parser<IEnumerable<AdNetwork>> waterfallEntryParser =
      Config.configParser.flatMapTry((path, cfg) => {
        var network = cfg.get("ad-net", AdNetwork_.cfgParser);
        var times = cfg.getInt("times");
        return Enumerable.Repeat(network, times);
      });

    /// <summary>
    /// For example, entries (A, 2) then (B, 1) flatten to [A, A, B], keeping the config order.
    /// </summary>
    public static Config.Parser<ImmutableList<AdNetwork>> networksParser =
      Config.immutableListParser(waterfallEntryParser).map(l => l.flatten().ToImmutableList());

    /// <summary>
    /// as_ parses the controller settings from this same node, so their keys sit next to "networks"
    /// rather than under a nested key.
    /// </summary>
    public static Config.Parser<AdWaterfallConfig> parser =
      Config.configParser.flatMapTry((_, cfg) =>
        new AdWaterfallConfig(
          controllerConfig: cfg.as_(AdWaterfallControllerConfig.parser),
          networks: cfg.get("networks", networksParser)
        )
      );
  }
}
