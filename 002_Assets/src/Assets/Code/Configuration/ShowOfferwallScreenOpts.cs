/*
 * Parses a list of entries, each one pairing an ad network with a BanMode. The entries are
 * collected into a dictionary keyed by network.
 */
using System.Collections.Generic;
using System.Linq;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Configuration {
  /// <summary>Which offerwall kinds each network may not show on a screen.</summary>
  public class ShowOfferwallScreenOpts {
    public enum BanMode : byte { Both, GameHandled, SDKHandled }

    public readonly Dictionary<AdNetwork, BanMode> bannedNetworks;

    public ShowOfferwallScreenOpts(Dictionary<AdNetwork, BanMode> bannedNetworks) {
      this.bannedNetworks = bannedNetworks;
    }

    /// <summary>
    /// Each list item needs a "network" and a "mode" key. ToDictionary throws if two items name the
    /// same network.
    /// </summary>
    public static readonly Config.Parser<ShowOfferwallScreenOpts> parser = Config.configParser.flatMapTry((_, cfg) =>
      new ShowOfferwallScreenOpts(cfg.getList("banned-networks", Config.configParser.flatMapTry((__, n) =>
        F.t(n.get("network", AdNetwork_.cfgParser), n.get("mode", Config.enumParser<BanMode>()))
      )).ToDictionary(t => t._1, t => t._2))
    );

    /// <summary>
    /// string.Join prints each KeyValuePair as "[network, mode]".
    /// </summary>
    public override string ToString() =>
      $"{nameof(ShowOfferwallScreenOpts)}[{string.Join(", ", bannedNetworks)}]";
  }
}
