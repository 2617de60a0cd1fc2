/*
 * Helpers over the SuperAwesome SDK shared by the banner, interstitial and video networks. They
 * map the size enum to pixel dimensions, route SDK callbacks either to the network log or into a
 * Subject that callers observe, and combine several banner placements into one aggregator that
 * reports a single load outcome. Placements are loaded by their integer id; callers load, check
 * availability and play through these wrappers.
 */
using System.Collections.Generic;
using System.Linq;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Reactive;
using SuperAwesome;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>What the SuperAwesome banner, interstitial and video networks share.</summary>
  public abstract class SuperAwesomeHelpers {
    /// <summary>A SuperAwesome placement id.</summary>
    public struct AdId {
      public readonly int id;
      public AdId(int id) { this.id = id; }
      public override string ToString() => $"{nameof(AdId)}({id})";
    }

    public enum BannerSize { LEADER_320_50, LEADER_300_50, MPU_300_250, LEADER_728_90 }
    public enum BannerColor { GRAY, TRANSPARENT }

    static SABannerAd bannerAd(SABannerPosition position, BannerSize size, BannerColor color, bool parentalGate, bool testMode) {
      // Any size not listed, that is LEADER_320_50, falls through to 320 by 50; MPU_300_250, for
      // example, gives 300 by 250.
      var (width, height) =
        size == BannerSize.LEADER_300_50 ? (300, 50) : size == BannerSize.MPU_300_250 ? (300, 250)
        : size == BannerSize.LEADER_728_90 ? (728, 90) : (320, 50);
      // The SDK takes a bool for transparency, so GRAY simply passes false.
      return new SABannerAd(position, width, height, color == BannerColor.TRANSPARENT, parentalGate, testMode);
    }

    /// <summary>A banner that loads at once and logs its events under the network.</summary>
    public static SABannerAd createBanner(
      AdNetwork network, AdId id, SABannerPosition position, BannerSize size, BannerColor color,
      bool parentalGate, bool testMode
    ) {
      var banner = bannerAd(position, size, color, parentalGate, testMode);
      // The callback is attached before load so events raised by that load reach the log.
      banner.callback = (placementId, evt) => AdNetworkProviderHelpers.log(network, $"banner {placementId}", evt);
      banner.load(id.id);
      return banner;
    }

    /// <summary>An interstitial or video placement whose events go out as an observable.</summary>
    public abstract class SAFullscreen {
      readonly AdId id;
      readonly SAInterstitialAd ad;
      readonly Subject<SAEvent> _events = new Subject<SAEvent>();
      public IObservable<SAEvent> events => _events;

      protected SAFullscreen(AdId id, SAInterstitialAd ad) {
        this.id = id;
        this.ad = ad;
        // Attached in the constructor so no event is missed; the placement id the SDK passes is
        // dropped, as each wrapper holds a single id.
        ad.callback = (_, evt) => _events.push(evt);
      }

      public void load() => ad.load(id.id);
      public bool hasAvailable() => ad.hasAdAvailable();
      public void play() => ad.play();
    }

    public class SAInterstitial : SAFullscreen {
      public SAInterstitial(AdId id, bool parentalGate, bool testMode) : base(id, new SAInterstitialAd(parentalGate, testMode)) { }
    }

    public class SAVideo : SAFullscreen {
      public SAVideo(AdId id, bool parentalGate, bool testMode) : base(id, new SAVideoAd(parentalGate, testMode)) { }
    }

    /// <summary>One banner placement at the place of its banner type.</summary>
    public class SABanner {
      readonly AdId id;
      public readonly SABannerAd ad;
      readonly Subject<SAEvent> _events = new Subject<SAEvent>();
      public IObservable<SAEvent> events => _events;

      public SABanner(AdId id, BannerCfg.Type type, BannerSize size, bool parentalGate, bool testMode) {
        this.id = id;
        ad = bannerAd(
          type == BannerCfg.Type.Top ? SABannerPosition.TOP : SABannerPosition.BOTTOM, size, BannerColor.TRANSPARENT,
          parentalGate, testMode
        );
        ad.callback = (_, evt) => _events.push(evt);
      }

      public void load() => ad.load(id.id);
    }

    /// <summary>
    /// Several banner placements as one: it has an ad when any of them has, plays the first that
    /// has one, and fails only when all of them failed to load.
    /// </summary>
    public class SABannerAggregator {
      readonly SABanner[] banners;
      readonly Subject<AdNetworkProviderHelpers.CacheResult> _loadResult = new Subject<AdNetworkProviderHelpers.CacheResult>();
      public IObservable<AdNetworkProviderHelpers.CacheResult> loadResult => _loadResult;
      /// <summary>
      /// Failures in the current load round; load resets it.
      /// </summary>
      int failed;

      public SABannerAggregator(IEnumerable<SABanner> banners) {
        this.banners = banners.ToArray();
        // Each AdLoaded pushes Ad, so a round with three banners can push Ad up to three times;
        // Fail is pushed only when failures reach the banner count, 3 of 3, so 2 failed and 1
        // loaded pushes just Ad. With no banners nothing is ever pushed.
        foreach (var b in this.banners) b.events.subscribe(evt => {
          if (evt == SAEvent.AdLoaded) _loadResult.push(AdNetworkProviderHelpers.CacheResult.Ad);
          else if (evt == SAEvent.AdFailedToLoad && ++failed == this.banners.Length)
            _loadResult.push(AdNetworkProviderHelpers.CacheResult.Fail);
        });
      }

      public void load() {
        // Reset before loading so failures from an earlier round do not count toward Fail.
        failed = 0;
        foreach (var b in banners) b.load();
      }

      public bool hasAdAvailable() => banners.Any(b => b.ad.hasAdAvailable());

      public void play() {
        // Takes the first banner, in the given order, that has an ad; when none has, nothing
        // plays.
        var banner = banners.FirstOrDefault(b => b.ad.hasAdAvailable());
        banner?.ad.play();
      }

      public void close() { foreach (var b in banners) b.ad.close(); }
    }
  }
}
