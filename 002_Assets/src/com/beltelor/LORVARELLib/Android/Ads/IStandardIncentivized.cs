using System;

namespace com.beltelor.LORVARELLib.Android.Ads {
  /// <summary>An interstitial that reports whether the ad was watched to the end.</summary>
  public interface IStandardIncentivized : IStandardInterstitial {
    event Action<bool> adWatched;
  }
}
