using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Configuration;

namespace com.beltelor.ObroVia.Init {
  /// <summary>The maker's other games to promote, by name.</summary>
  public class TLPXPromoConfig {
    public readonly ImmutableList<string> games;

    public TLPXPromoConfig(ImmutableList<string> games) { this.games = games; }

    /// <summary>"games" lists the games' names.</summary>
    public static readonly Config.Parser<TLPXPromoConfig> parser = Config.configParser.flatMapTry((_, cfg) =>
      new TLPXPromoConfig(cfg.getList("games", Config.stringParser).ToImmutableList())
    );
  }
}
