/*
 * Receives interstitial callbacks under the interstitial listener interface name and re-raises
 * them as C# events for ready, error, opened, closed and left application. Only onAdError forwards
 * a value, its error string. The ad object passed to each callback is never used.
 */
using System;
using com.beltelor.LORVARELLib.Android.Ads;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// This is where InLocoMedia sends messages about state of their ads.
  /// </summary>
  class InLocoMediaInterstitialListener : BaseAdListener {
    public event Action adReady;
    public event Action adOpened;
    public event Action adClosed;
    public event Action adLeftApplication;
    public event Act<string> adError;

    public InLocoMediaInterstitialListener() : 
      base("com.beltelor.inlocomedia_unity_adapter.InterstitialListenerInterface") {}

    /// <summary>
    /// The lambda returns the event's delegate, so its subscribers are read only when invoke calls
    /// the lambda, not when this handler starts.
    /// </summary>
    [UsedImplicitly]
    void onAdReady(AndroidJavaObject ad) => invoke(() => adReady);

    [UsedImplicitly]
    void onAdError(AndroidJavaObject ad, string error) =>
      invoke(() => adError, error);

    [UsedImplicitly]
    void onAdOpened(AndroidJavaObject ad) => invoke(() => adOpened);

    [UsedImplicitly]
    void onAdClosed(AndroidJavaObject ad) => invoke(() => adClosed);

    [UsedImplicitly]
    void onAdLeftApplication(AndroidJavaObject ad) =>
      invoke(() => adLeftApplication);
  }
}
