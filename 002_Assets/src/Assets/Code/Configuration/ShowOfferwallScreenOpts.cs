using System.Collections.Generic;
using com.beltelor.ObroVia.AdNetworks;

namespace Assets.Code.Configuration {
  /// <summary>Which offerwall kinds each network may not show on a screen.</summary>
  public class ShowOfferwallScreenOpts {
    public enum BanMode : byte { Both, GameHandled, SDKHandled }

    public readonly Dictionary<AdNetwork, BanMode> bannedNetworks;

    public ShowOfferwallScreenOpts(Dictionary<AdNetwork, BanMode> bannedNetworks) {
      this.bannedNetworks = bannedNetworks;
    }

    public override string ToString() =>
      $"{nameof(ShowOfferwallScreenOpts)}[{string.Join(", ", bannedNetworks)}]";
  }
}
