/*
 * Receives banner ad callbacks under the Java interface name given to the base constructor and
 * re-raises them as C# events for ready, left application and error. Each handler passes its event
 * to the base invoke as a lambda and ignores the ad view argument.
 */
using System;
using com.beltelor.LORVARELLib.Android.Ads;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// This is where InLocoMedia sends messages about state of their ads.
  /// </summary>
  class InLocoMediaBannerListener : BaseAdListener {
    public event Action adReady;
    public event Action adLeftApplication;
    public event Act<string> adError;

    public InLocoMediaBannerListener() : 
      base("com.beltelor.inlocomedia_unity_adapter.AdViewListenerInterface") {}

    /// <summary>
    /// UsedImplicitly marks these handlers as called without a visible C# reference.
    /// </summary>
    [UsedImplicitly]
    void onAdViewReady(AndroidJavaObject adView) =>
      invoke(() => adReady);

    [UsedImplicitly]
    void onAdLeftApplication(AndroidJavaObject adView) =>
      invoke(() => adLeftApplication);

    [UsedImplicitly]
    void onAdError(AndroidJavaObject adView, string error) =>
      invoke(() => adError, error);
  }
}
