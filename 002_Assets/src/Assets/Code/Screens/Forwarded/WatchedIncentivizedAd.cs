/*
 * Wraps whether an incentivized ad was watched.
 */
namespace Assets.Code.Screens.Forwarded {
  public struct WatchedIncentivizedAd {
    public readonly bool value;

    public WatchedIncentivizedAd(bool value) {
      this.value = value;
    }
  }
}
