/*
 * Registers SuperAwesome video as its own Android-only network id, reusing
 * SuperAwesomeAdNet.FactoryData and the same config section. It has no banner callback, and the
 * video is served through the interstitial functions. Load success and failure events become the
 * availability stream.
 */
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  class SuperAwesomeVideoAdNet : SuperAwesomeHelpers {
    // use a separate a network ID for the video
    const AdNetwork NETWORK = AdNetwork.SuperAwesomeVideo;

    /// <summary>
    /// Plays only when the SDK reports a cached video. It returns true when playback was started
    /// and false when nothing was available, in which case play is not called.
    /// </summary>
    static bool showVideo(SAVideo video) {
      if (video.hasAvailable()) {
        video.play();
        return true;
      }
      else return false;
    }

    public static readonly AdNetworkProvider.IFactory factory = new AdNetworkProvider.Factory<SuperAwesomeAdNet.FactoryData>(
      AdNetwork.SuperAwesomeVideo, new[] { RuntimePlatform.Android },
      initData => {
        var c = initData.cfg.superAwesome;
        return AdNetworkProviderHelpers.createData(new SuperAwesomeAdNet.FactoryData(c, ObroVia.adNetworkTestMode.value));
      },
      null,
      data => {
        var c = data.cfg;
        var video = new SAVideo(c.videoId, c.isParentalGateEnabled, data.testModeEnabled);

        var onAvailabilityChange = new Subject<AdNetworkProviderHelpers.CacheResult>();

        // As with the interstitial, only loaded and failed-to-load events are pushed. Other events
        // are ignored.
        video.events.subscribe(evt => {
          switch (evt) {
            case SuperAwesome.SAEvent.AdLoaded:
              onAvailabilityChange.push(AdNetworkProviderHelpers.CacheResult.Ad);
              break;
            case SuperAwesome.SAEvent.AdFailedToLoad:
              onAvailabilityChange.push(AdNetworkProviderHelpers.CacheResult.Fail);
              break;
          }
        });

        return AdNetworkProviderHelpers.interstitialFns(
          NETWORK, video.load, () => showVideo(video), onAvailabilityChange, 
          video.hasAvailable
        );
      },
      null,
      null
    );
  }
}
