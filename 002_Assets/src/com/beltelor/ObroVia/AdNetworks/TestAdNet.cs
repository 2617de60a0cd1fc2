/*
 * Defines a fake ad network for debug builds whose interstitial fetches always fail. Its factory
 * lists every platform when Log.isDebug is set and none otherwise. Each interstitial setup gets
 * its own subject, which both the cache closure and interstitialFns hold. Each cache call pushes
 * CacheResult.Failure into that subject after a delay of 5, and show does nothing.
 */
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

// ReSharper disable ConvertToLambdaExpression

namespace com.beltelor.ObroVia.AdNetworks {
  class TestAdNet : AdNetworkProviderHelpers {
    private const AdNetwork NETWORK = AdNetwork.TestNetwork;

    public static readonly AdNetworkProvider.IFactory factory =
      new AdNetworkProvider.Factory<Unit>(
        network: NETWORK, 
        supportedPlatforms: Log.isDebug ? RuntimePlatform2.all : new RuntimePlatform[0], 
        initializer: config => createData(F.unit),
        createInterstitialFns: __ => {
          // A new subject is made each time createInterstitialFns runs, so failures from one
          // interstitial setup reach only that setup's listeners.
          var cacheResult = new Subject<CacheResult>();
          return interstitialFns(
            network: NETWORK,
            cache: () => {
              // fail fetches after a delay
              ASync.WithDelay(5, () => cacheResult.push(CacheResult.Failure));
            },
            show: () => { },
            cacheResult: cacheResult
          );
        }
      );
  }
}
