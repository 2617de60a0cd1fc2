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
  }
}
