using System.Collections.Immutable;

namespace com.beltelor.ObroVia.Init {
  /// <summary>The maker's other games to promote, by name.</summary>
  public class TLPXPromoConfig {
    public readonly ImmutableList<string> games;

    public TLPXPromoConfig(ImmutableList<string> games) { this.games = games; }
  }
}
