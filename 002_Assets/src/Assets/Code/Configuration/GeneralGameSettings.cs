/*
 * Parses and holds general game settings from config: whether to always refresh the banner, which
 * screens show banners, per-screen offerwall options and two start-screen toggles. BanModeExts
 * decides whether a ban mode applies to an offerwall handled by the game (Left) or by the SDK
 * (Right). GeneralGameSettingsKids is a separate plain holder with no parser here.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Configuration {
  public static class BanModeExts {
    /// <summary>
    /// Both matches either side, GameHandled matches only a Left value and SDKHandled only a Right
    /// value; any other mode matches neither.
    /// </summary>
    public static bool matches(
      this ShowOfferwallScreenOpts.BanMode mode,
      Either<GameHandledOfferwallFns, SdkHandledOfferwallFns> e
    ) =>
      mode == ShowOfferwallScreenOpts.BanMode.Both ||
      (mode == ShowOfferwallScreenOpts.BanMode.GameHandled && e.isLeft) ||
      (mode == ShowOfferwallScreenOpts.BanMode.SDKHandled && e.isRight);
  }

  public struct GeneralGameSettings {
    public readonly bool alwaysRefreshBanner;
    public readonly bool startScreenMoreGamesEnabled;
    public readonly bool startScreenRateUsEnabled;
    /// <summary>
    /// Screens parsed from show-banner-screens with GameConfigCommon.screensParser, kept as an
    /// immutable array.
    /// </summary>
    public readonly ImmutableArray<ScreensEnum> showBannerScreens;
    /// <summary>
    /// The parser builds this map with ToDictionary keyed on each entry's screen, so listing the
    /// same screen twice makes parsing throw. The remaining keys of each entry are parsed as
    /// ShowOfferwallScreenOpts from that same object.
    /// </summary>
    public readonly Dictionary<ScreensEnum, ShowOfferwallScreenOpts> showOfferwallScreens;

    /// <summary>
    /// Parameter order differs from field order, and the parser passes named arguments, so the two
    /// start-screen flags cannot be swapped by position.
    /// </summary>
    public GeneralGameSettings(
      bool alwaysRefreshBanner, ImmutableArray<ScreensEnum> showBannerScreens,
      Dictionary<ScreensEnum, ShowOfferwallScreenOpts> showOfferwallScreens,
      bool startScreenMoreGamesEnabled, bool startScreenRateUsEnabled
    ) {
      this.alwaysRefreshBanner = alwaysRefreshBanner;
      this.showBannerScreens = showBannerScreens;
      this.showOfferwallScreens = showOfferwallScreens;
      this.startScreenMoreGamesEnabled = startScreenMoreGamesEnabled;
      this.startScreenRateUsEnabled = startScreenRateUsEnabled;
    }

    /// <summary>
    /// "show-offerwall-screens" lists the screens that show an offerwall, each with the networks
    /// banned there.
    /// </summary>
    public static readonly Config.Parser<GeneralGameSettings> parser = Config.configParser.flatMapTry((_, cfg) =>
      new GeneralGameSettings(
        alwaysRefreshBanner: cfg.getBool("always-refresh-banner"),
        showBannerScreens: cfg.getList("show-banner-screens", GameConfigCommon.screensParser).ToImmutableArray(),
        showOfferwallScreens: cfg.getList("show-offerwall-screens", Config.configParser.flatMapTry((__, s) =>
          F.t(s.get("screen", GameConfigCommon.screensParser), s.as_(ShowOfferwallScreenOpts.parser))
        )).ToDictionary(t => t._1, t => t._2),
        startScreenMoreGamesEnabled: cfg.getBool("start-screen-more-games-enabled"),
        startScreenRateUsEnabled: cfg.getBool("start-screen-rate-us-enabled")
      )
    );

    public override string ToString() {
      return $"{nameof(GeneralGameSettings)}[" +
             $"{nameof(alwaysRefreshBanner)}: {alwaysRefreshBanner}, " +
             $"{nameof(showBannerScreens)}: {showBannerScreens.mkStringEnum()}, " +
             $"{nameof(showOfferwallScreens)}: {showOfferwallScreens.mkStringEnum()}, " +
             $"{nameof(startScreenMoreGamesEnabled)}: {startScreenMoreGamesEnabled}, " +
             $"{nameof(startScreenRateUsEnabled)}: {startScreenRateUsEnabled}, " +
             "]";
    }
  }

  /// <summary>
  /// Kids-mode settings holding a world unlock duration and a day-unlocks flag, with no parser of
  /// its own here.
  /// </summary>
  public struct GeneralGameSettingsKids {
    public readonly float worldUnlockDuration;
    public readonly bool dayUnlocks;

    /// <summary>
    /// The duration is stored as a plain float in seconds, unlike the Duration values used in the
    /// other settings.
    /// </summary>
    public GeneralGameSettingsKids(float worldUnlockDurationSeconds, bool dayUnlocks) {
      this.worldUnlockDuration = worldUnlockDurationSeconds;
      this.dayUnlocks = dayUnlocks;
    }

    public override string ToString() {
      return $"{nameof(GeneralGameSettings)}[" +
             $"{nameof(worldUnlockDuration)}: {worldUnlockDuration}, " +
             $"{nameof(dayUnlocks)}: {dayUnlocks}, " +
             "]";
    }
  }
}
