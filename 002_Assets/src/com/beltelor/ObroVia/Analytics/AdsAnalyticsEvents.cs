/*
 * Defines two ad analytics events that render themselves as Crunchy data when crunchy is read.
 * Each becomes a type string plus string parameters built from its fields.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Data.typeclasses;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.ObroVia.AdNetworks;

namespace com.beltelor.ObroVia.Analytics {
  /// <summary>A screen asked for an ad; network is None when none was ready.</summary>
  public class AE_LORVARELAds_TryShowAd : ICrunchyEvent {
    public readonly AdFormat format;
    public readonly string screen;
    public readonly Option<AdNetwork> network;

    public AE_LORVARELAds_TryShowAd(AdFormat format, string screen, Option<AdNetwork> network) {
      this.format = format;
      this.screen = screen;
      this.network = network;
    }

    /// <summary>
    /// The network is written through AdNetwork_.str, and None becomes the literal "none", so the
    /// "network" key is in every dictionary.
    /// </summary>
    public CrunchyData crunchy => new CrunchyData("try-show-ad", new Dictionary<string, string> {
      {"format", format.ToString()},
      {"screen", screen},
      {"network", network.fold("none", n => Str.s(n, AdNetwork_.str))}
    });
  }

  /// <summary>A rewarded video ended; fullView tells whether it was watched to the end.</summary>
  public class AE_LORVARELAds_IncentivizedView : ICrunchyEvent {
    public readonly AdNetwork network;
    public readonly bool fullView;
    public readonly string screen;

    public AE_LORVARELAds_IncentivizedView(AdNetwork network, bool fullView, string screen) {
      this.network = network;
      this.fullView = fullView;
      this.screen = screen;
    }

    /// <summary>
    /// bool.ToString gives "True" or "False" with a capital letter, so a full view is sent as
    /// full-view=True.
    /// </summary>
    public CrunchyData crunchy => new CrunchyData("incentivized-view", new Dictionary<string, string> {
      {"network", Str.s(network, AdNetwork_.str)},
      {"full-view", fullView.ToString()},
      {"screen", screen}
    });
  }
}
