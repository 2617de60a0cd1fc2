using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Configuration;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>
  /// Parser for the game's own config plus the addresses to try for it.
  /// </summary>
  public struct GameConfigFetchInfo<A> {
    public readonly Config.Parser<A> parser;
    public readonly ImmutableArray<string> urls;

    public GameConfigFetchInfo(Config.Parser<A> parser, ImmutableArray<string> urls) {
      this.parser = parser;
      this.urls = urls;
    }
  }

  /// <summary>
  /// fetchTimeoutS is in seconds. obroVia is a separate address list from game.urls, with no
  /// parser of its own.
  /// </summary>
  public struct ConfigInfo<A> {
    public readonly CfgVer version;
    public readonly GameConfigFetchInfo<A> game;
    public readonly ImmutableArray<string> obroVia;
    public readonly float fetchTimeoutS;

    public ConfigInfo(CfgVer version, GameConfigFetchInfo<A> game, ImmutableArray<string> obroVia, float fetchTimeoutS) {
      this.version = version;
      this.game = game;
      this.obroVia = obroVia;
      this.fetchTimeoutS = fetchTimeoutS;
    }
  }
}
