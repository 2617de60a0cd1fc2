// Stand-in for the SuperAwesome Unity plug-in: the SDK instance, banner, interstitial and video ads
// reporting SAEvents through their callback. A placement id above 0 loads a frame later, else fails
// to load; a played banner shows until closed, a played interstitial or video is closed a frame
// later.
using System;
using com.beltelor.LORVARELLib.Concurrent;

namespace SuperAwesome {
  public enum SAEvent { AdLoaded, AdFailedToLoad, AdShown, AdFailedToShow, AdClicked, AdClosed }

  public enum SABannerPosition { TOP, BOTTOM }

  public class SuperAwesome {
    public static readonly SuperAwesome instance = new SuperAwesome();
    /// <summary>
    /// This is a fixed string in this stub, unlike the plug-in, which gives its SDK's version.
    /// </summary>
    public string getSdkVersion() => "stand-in";
  }

  public abstract class SAAd {
    /// <summary>
    /// These are stored but never read in this stub, so no parental gate is shown and test mode
    /// changes nothing, unlike the plug-in.
    /// </summary>
    public readonly bool parentalGate, testMode;
    public Action<int, SAEvent> callback = (id, e) => { };

    protected void report(SAEvent e) {
      AdStandIns.log("SuperAwesome", $"{GetType().Name} {placementId} {e}");
      callback(placementId, e);
    }
    protected int placementId;
    bool available;

    protected SAAd(bool parentalGate, bool testMode) { this.parentalGate = parentalGate; this.testMode = testMode; }

    public void load(int placementId) {
      this.placementId = placementId;
      ASync.AfterXFrames(1, () => {
        available = placementId > 0;
        report(available ? SAEvent.AdLoaded : SAEvent.AdFailedToLoad);
      });
    }

    public bool hasAdAvailable() => available;

    public void play() {
      if (!available) { report(SAEvent.AdFailedToShow); return; }
      available = false;
      report(SAEvent.AdShown);
      onShown();
    }

    protected abstract void onShown();
  }

  public class SABannerAd : SAAd {
    public readonly SABannerPosition position;
    public readonly int width, height;
    public readonly bool transparent;
    public bool visible { get; private set; }

    public SABannerAd(SABannerPosition position, int width, int height, bool transparent, bool parentalGate, bool testMode)
      : base(parentalGate, testMode) {
      this.position = position;
      this.width = width;
      this.height = height;
      this.transparent = transparent;
    }

    protected override void onShown() => visible = true;

    public void close() {
      if (!visible) return;
      visible = false;
      report(SAEvent.AdClosed);
    }
  }

  public class SAInterstitialAd : SAAd {
    public SAInterstitialAd(bool parentalGate, bool testMode) : base(parentalGate, testMode) { }
    protected override void onShown() => ASync.AfterXFrames(1, () => report(SAEvent.AdClosed));
  }

  public class SAVideoAd : SAInterstitialAd {
    public SAVideoAd(bool parentalGate, bool testMode) : base(parentalGate, testMode) { }
  }
}
