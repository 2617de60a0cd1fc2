/*
 * Bundles a try limit with an ad-network enumerator in readonly fields that only the constructor
 * sets.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.AdNetworks;

namespace com.beltelor.ObroVia.util {
  public struct TryDifferentNetworksConfig {
    public readonly int maxTries;
    /// <summary>
    /// Copies of the struct share this one enumerator, so advancing it through one copy advances it
    /// for all.
    /// </summary>
    public readonly IEnumerator<AdNetwork> networks;

    public TryDifferentNetworksConfig(int maxTries, IEnumerator<AdNetwork> networks)
    {
      this.maxTries = maxTries;
      this.networks = networks;
    }
  }
}
