// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): banner views and
// interstitials. A load with an ad unit id reports OnAdLoaded a frame later, without one
// OnAdFailedToLoad; a shown interstitial opens and is closed a frame later.
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Concurrent;

namespace GoogleMobileAds.Api {
  public class AdFailedToLoadEventArgs : EventArgs {
    public string Message { get; set; }
  }

  public class AdSize {
    public readonly int width, height;
    AdSize(int width, int height) { this.width = width; this.height = height; }
    public static readonly AdSize
      Banner = new AdSize(320, 50), IABBanner = new AdSize(468, 60), Leaderboard = new AdSize(728, 90),
      MediumRectangle = new AdSize(300, 250), SmartBanner = new AdSize(0, 0);
  }

  public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

  public class AdRequest {
    public readonly bool? childDirected;
    public readonly IList<string> testDevices;
    AdRequest(bool? childDirected, IList<string> testDevices) { this.childDirected = childDirected; this.testDevices = testDevices; }

    public class Builder {
      bool? childDirected;
      readonly List<string> testDevices = new List<string>();
      public Builder TagForChildDirectedTreatment(bool value) { childDirected = value; return this; }
      public Builder AddTestDevice(string id) { testDevices.Add(id); return this; }
      public AdRequest Build() => new AdRequest(childDirected, testDevices);
    }
  }

  public abstract class AdBase {
    /// <summary>
    /// OnAdLeavingApplication is never raised in this stub, while the real plug-in raises it when a
    /// click on the ad leaves the app.
    /// </summary>
    public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
    public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
    protected readonly string adUnitId;
    protected bool loaded, destroyed;

    protected AdBase(string adUnitId) { this.adUnitId = adUnitId; }

    /// <summary>
    /// The request is ignored in this stub, while the real plug-in sends its targeting and test
    /// devices with the load.
    /// </summary>
    public void LoadAd(AdRequest request) => ASync.AfterXFrames(1, () => {
      if (destroyed) return;
      if (string.IsNullOrEmpty(adUnitId))
        OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Invalid ad unit id" });
      else {
        loaded = true;
        AdStandIns.log("GoogleMobileAds", $"{GetType().Name} {adUnitId} loaded");
        OnAdLoaded?.Invoke(this, EventArgs.Empty);
      }
    });

    protected void opened() {
      AdStandIns.log("GoogleMobileAds", $"{GetType().Name} {adUnitId} shown");
      OnAdOpening?.Invoke(this, EventArgs.Empty);
      ASync.AfterXFrames(1, () => {
        AdStandIns.log("GoogleMobileAds", $"{GetType().Name} {adUnitId} closed");
        OnAdClosed?.Invoke(this, EventArgs.Empty);
      });
    }

    public void Destroy() { destroyed = true; loaded = false; }
  }

  public class BannerView : AdBase {
    public readonly AdSize size;
    public readonly AdPosition position;
    public bool visible { get; private set; }

    public BannerView(string adUnitId, AdSize size, AdPosition position) : base(adUnitId) {
      this.size = size;
      this.position = position;
      visible = true;
    }

    public void Show() {
      if (destroyed) return;
      visible = true;
      AdStandIns.log("GoogleMobileAds", $"BannerView {adUnitId} shown");
    }

    public void Hide() {
      visible = false;
      AdStandIns.log("GoogleMobileAds", $"BannerView {adUnitId} hidden");
    }
  }

  public class InterstitialAd : AdBase {
    public InterstitialAd(string adUnitId) : base(adUnitId) { }

    public bool IsLoaded() => loaded;

    public void Show() {
      if (!loaded) return;
      loaded = false;
      opened();
    }
  }
}
