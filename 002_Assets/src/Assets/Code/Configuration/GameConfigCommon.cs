/*
 * Reads the settings layer that every game type shares, and the one layer for the advanced game
 * type, from the remote config. Each parser builds one immutable object from a config node. Every
 * field is read from its own key, and a few of those keys are read from sub-configs. GameLoader
 * uses these parsers when the fetched or cached JSON arrives. When a parser yields nothing,
 * GameLoader falls back on DefaultGameConfigs.
 */
using System;
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Configuration {
  /// <summary>Config of one game type, such as FKRsGameConfig.</summary>
  public interface IGameSpecificConfig { }

  /// <summary>
  /// Settings that every game type shares: the common layer of the remote config.
  /// </summary>
  public class GameConfigCommon {
    /// <summary>
    /// Only the "delay-seconds" duration of the "rate-us" sub-config is read into this.
    /// </summary>
    public readonly RateUsData rateUs;
    public readonly PlayButtonPosNew playButtonPos;
    public readonly GeneralGameSettings generalSettings;
    public readonly InitGameSettings initSettings;
    /// <summary>
    /// Read with getBool from the root key "parental-gate".
    /// </summary>
    public readonly bool parentalGate;
    public readonly GreedyGameConfig greedyGame;
    /// <summary>
    /// Built from the "experiment-name" key of the "analytics" sub-config, read with optString.
    /// </summary>
    public readonly AnalyticsData analytics;

    /// <summary>
    /// The constructor only stores the values it is given. Any checking happens in the parsers that
    /// read each value.
    /// </summary>
    public GameConfigCommon(
      RateUsData rateUs, PlayButtonPosNew playButtonPos, GeneralGameSettings generalSettings,
      InitGameSettings initSettings, bool parentalGate, GreedyGameConfig greedyGame, AnalyticsData analytics
    ) {
      this.rateUs = rateUs;
      this.playButtonPos = playButtonPos;
      this.generalSettings = generalSettings;
      this.initSettings = initSettings;
      this.parentalGate = parentalGate;
      this.greedyGame = greedyGame;
      this.analytics = analytics;
    }

    /// <summary>
    /// Wraps a single value read from the "greedy-game" sub-config, the
    /// "more-expensive-than-banner" setting.
    /// </summary>
    public struct GreedyGameConfig {
      public readonly OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner;

      public GreedyGameConfig(OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner) {
        this.moreExpensiveThanBanner = moreExpensiveThanBanner;
      }

      public override string ToString() => $"{nameof(GreedyGameConfig)}[{moreExpensiveThanBanner}]";
    }

    /// <summary>A screen by its enum name, such as "CarSelect", in any case.</summary>
    public static readonly Config.Parser<ScreensEnum> screensParser = Config.stringParser.flatMap((_, s) =>
      Enum.TryParse(s, true, out ScreensEnum screen) ? F.some(screen) : F.none<ScreensEnum>()
    );

    /// <summary>
    /// Root keys go to their own parsers. "rate-us", "greedy-game" and "analytics" are opened as
    /// sub-configs, and one key is read from each. GameLoader falls back on the cache and then on
    /// DefaultGameConfigs.common when this parser gives no value.
    /// </summary>
    public static readonly Config.Parser<GameConfigCommon> parser = Config.configParser.flatMapTry((_, cfg) =>
      new GameConfigCommon(
        rateUs: new RateUsData(cfg.getSubConfig("rate-us").get("delay-seconds", Duration.configParser)),
        playButtonPos: cfg.get("play-button-pos", PlayButtonPosNew.parser),
        generalSettings: cfg.get("general-settings", GeneralGameSettings.parser),
        initSettings: cfg.get("init-settings", InitGameSettings.parser),
        parentalGate: cfg.getBool("parental-gate"),
        greedyGame: new GreedyGameConfig(
          cfg.getSubConfig("greedy-game").get("more-expensive-than-banner", OfferwallMoreExpensiveThanBanner.parser)
        ),
        analytics: new AnalyticsData(cfg.getSubConfig("analytics").optString("experiment-name"))
      )
    );

    /// <summary>
    /// parentalGate is written with its name, since a bare true or false would not say which
    /// setting it is.
    /// </summary>
    public override string ToString() =>
      $"{nameof(GameConfigCommon)}[{rateUs}, {playButtonPos}, {generalSettings}, {initSettings}, " +
      $"{nameof(parentalGate)}: {parentalGate}, {greedyGame}, {analytics}]";
  }

  /// <summary>Config of the advanced (motorbike) game type.</summary>
  public class AdvancedMotoGameConfig : IGameSpecificConfig {
    /// <summary>
    /// Used when the scene's gameData is DataForGameTypeAdvanced. GameLoader then casts the game
    /// layer's IGameSpecificConfig back to this type.
    /// </summary>
    public readonly AdvancedSettings advancedSettings;

    public AdvancedMotoGameConfig(AdvancedSettings advancedSettings) {
      this.advancedSettings = advancedSettings;
    }

    /// <summary>
    /// Reads only the "advanced-settings" key of the game-advanced layer.
    /// </summary>
    public static readonly Config.Parser<AdvancedMotoGameConfig> parser = Config.configParser.flatMapTry((_, cfg) =>
      new AdvancedMotoGameConfig(cfg.get("advanced-settings", AdvancedSettings.parser))
    );

    public override string ToString() => $"{nameof(AdvancedMotoGameConfig)}[{advancedSettings}]";
  }
}
