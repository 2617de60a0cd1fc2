using System;
using com.beltelor.LORVARELLib.Android.Ads;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// Smaato's ad callbacks turned into events; its interstitial and video listeners differ only in
  /// their Java interface.
  /// </summary>
  public abstract class SmaatoAdEventsListener : BaseAdListener {
    protected SmaatoAdEventsListener(string javaInterface) : base(javaInterface) { }

    public event Action failedToLoadAd, readyToShow, willOpenLandingPage, willClose, willShow;

    void onFailedToLoadAd() => invoke(() => failedToLoadAd);
    void onReadyToShow() => invoke(() => readyToShow);
    void onWillOpenLandingPage() => invoke(() => willOpenLandingPage);
    void onWillClose() => invoke(() => willClose);
    void onWillShow() => invoke(() => willShow);
  }

  /// <summary>Smaato interstitial callbacks turned into events.</summary>
  public class SmaatoInterstitialAdListener : SmaatoAdEventsListener {
    public SmaatoInterstitialAdListener() : base("com.smaato.soma.interstitial.InterstitialAdListener") { }
  }

  /// <summary>Smaato banner landing page callbacks turned into events.</summary>
  public class SmaatoBannerStateListener : BaseAdListener {
    public SmaatoBannerStateListener() : base("com.smaato.soma.BannerStateListener") { }

    public event Action willOpenLandingPage, willCloseLandingPage;

    void onWillOpenLandingPage(AndroidJavaObject banner) => invoke(() => willOpenLandingPage);
    void onWillCloseLandingPage(AndroidJavaObject banner) => invoke(() => willCloseLandingPage);
  }

  /// <summary>Load results of the maker's Smaato banner wrapper turned into events.</summary>
  public class SmaatoBannerAdListener : BaseAdListener {
    public SmaatoBannerAdListener() : base("com.beltelor.smaato.banner.IUnityAdListener") { }

    public event Action bannerReady, bannerNoFill;
    public event Act<string> bannerLoadFailed;

    void onBannerReady() => invoke(() => bannerReady);
    void onBannerLoadFailed(string error) => invoke(() => bannerLoadFailed, error);
    void onBannerNoFill() => invoke(() => bannerNoFill);
  }

  /// <summary>Smaato video callbacks turned into events.</summary>
  public class SmaatoVASTAdListener : SmaatoAdEventsListener {
    public SmaatoVASTAdListener() : this("com.smaato.soma.video.VASTAdListener") { }
    protected SmaatoVASTAdListener(string javaInterface) : base(javaInterface) { }
  }

  /// <summary>Smaato rewarded video callbacks: the video ones and its progress.</summary>
  public class SmaatoRewardedVideoListener : SmaatoVASTAdListener {
    public SmaatoRewardedVideoListener() : base("com.smaato.soma.video.RewardedVideoListener") { }

    public event Action
      rewardedVideoStarted, firstQuartileCompleted, secondQuartileCompleted, thirdQuartileCompleted,
      rewardedVideoCompleted;

    void onRewardedVideoStarted() => invoke(() => rewardedVideoStarted);
    void onFirstQuartileCompleted() => invoke(() => firstQuartileCompleted);
    void onSecondQuartileCompleted() => invoke(() => secondQuartileCompleted);
    void onThirdQuartileCompleted() => invoke(() => thirdQuartileCompleted);
    void onRewardedVideoCompleted() => invoke(() => rewardedVideoCompleted);
  }
}
