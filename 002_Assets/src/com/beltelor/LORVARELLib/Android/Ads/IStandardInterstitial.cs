/*
 * An interstitial ad: load it, check ready, then call show.
 */
namespace com.beltelor.LORVARELLib.Android.Ads {
  public interface IStandardInterstitial {
    void load();
    bool ready { get; }
    void show();
  }
}
