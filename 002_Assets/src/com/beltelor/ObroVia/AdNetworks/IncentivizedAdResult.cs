using com.beltelor.LORVARELLib.Concurrent;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>A rewarded video that was shown; videoWatched tells whether it was watched to the end.</summary>
  public class IncentivizedAdResult {
    public readonly AdNetwork network;
    public readonly Future<bool> videoWatched;

    public IncentivizedAdResult(AdNetwork network, Future<bool> videoWatched) {
      this.network = network;
      this.videoWatched = videoWatched;
    }

    public override string ToString() => $"{nameof(IncentivizedAdResult)}({network}, {videoWatched})";
  }
}
