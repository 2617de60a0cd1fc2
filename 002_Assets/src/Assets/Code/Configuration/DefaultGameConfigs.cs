/*
 * Sets up the built-in default configuration as static readonly fields, building small settings
 * objects first and combining them into the three public configs `common`, `fkrs` and `advanced`.
 * Static field initializers run in textual order, so each private field must stay above the public
 * field that reads it. Otherwise that public field would see `null` or a default value.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Init;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Configuration {
  public static class DefaultGameConfigs {
    /// <summary>
    /// Screens listed here are handed to `generalGameSettings` below as the screens that show a
    /// banner.
    /// </summary>
    private static readonly ImmutableArray<ScreensEnum> showBannerScreens = ImmutableArray.Create(
      ScreensEnum.Play, ScreensEnum.LevelFinished, ScreensEnum.CarSelect
    );

    /// <summary>
    /// Options with an empty per-network ban map, reused as the value for the Start, CarSelect and
    /// LevelFinished screens.
    /// </summary>
    private static readonly ShowOfferwallScreenOpts defaultShowOfferwallScreenOpts = new ShowOfferwallScreenOpts(
      new Dictionary<AdNetwork, ShowOfferwallScreenOpts.BanMode>()
    );

    /// <summary>
    /// Only the Garage entry differs from the default, setting one ad network to
    /// `BanMode.SDKHandled`. Screens not in this map have no offerwall entry at all.
    /// </summary>
    private static readonly Dictionary<ScreensEnum, ShowOfferwallScreenOpts> showOfferwallScreens =
      new Dictionary<ScreensEnum, ShowOfferwallScreenOpts> {
        { ScreensEnum.Start, defaultShowOfferwallScreenOpts },
        { ScreensEnum.CarSelect, defaultShowOfferwallScreenOpts },
        {
          ScreensEnum.Garage, new ShowOfferwallScreenOpts(
            new Dictionary<AdNetwork, ShowOfferwallScreenOpts.BanMode> {
              { AdNetwork.Apps4Fun, ShowOfferwallScreenOpts.BanMode.SDKHandled }
            }
          )
        },
        { ScreensEnum.LevelFinished, defaultShowOfferwallScreenOpts }
      };

    /// <summary>
    /// Passes a 120-second duration to the rate-us settings.
    /// </summary>
    private static readonly RateUsData rateUs = new RateUsData(Duration.fromSeconds(120));

    private static readonly PlayButtonPosNew playButtonPos = new PlayButtonPosNew(0.17f, 0.75f, 1);

    /// <summary>
    /// Both start-screen flags are off, and the banner is set to always refresh on the screens in
    /// `showBannerScreens`.
    /// </summary>
    private static readonly GeneralGameSettings generalGameSettings = new GeneralGameSettings(
      alwaysRefreshBanner: true,
      showBannerScreens: showBannerScreens,
      showOfferwallScreens: showOfferwallScreens,
      startScreenMoreGamesEnabled: false,
      startScreenRateUsEnabled: false
    );

    /// <summary>
    /// The config is to be set up on the first level load and the ads on the second.
    /// </summary>
    private static readonly InitGameSettings initGameSettings = new InitGameSettings(
      initLorvarelConfigAtNthLevelLoad: 1,
      initLorvarelAdsAtNthLevelLoad: 2
    );

    /// <summary>
    /// Reads the four private fields above, so it must stay below them.
    /// </summary>
    public static readonly GameConfigCommon common = new GameConfigCommon(
      rateUs, playButtonPos, generalGameSettings, initGameSettings, false,
      new GameConfigCommon.GreedyGameConfig(new OfferwallMoreExpensiveThanBanner(false)),
      new AnalyticsData(Option<string>.None)
    );

    /// <summary>
    /// Uses the same structs and fields that `FKRsGameCfgData.parser` fills from config. For
    /// example, the guaranteed win list 3, 10, 20, 35 matches the key
    /// `guaranteed-car-win-after-x-plays`, and `coinsPerUnit` 0.1 matches
    /// `coins-per-travelled-meter`.
    /// </summary>
    public static readonly FKRsGameConfig fkrs = new FKRsGameConfig(new FKRsGameCfgData(
      carSelectCfg: new CarSelectCfg(
        wrapCarouselAround: true, selectedPageItemsScale: 1.05f, adjacentToSelectedPageItemsScale: 0.7f,
        otherPagesItemsScale: 0.7f, spaceBetweenSelectedAndAdjacentPages: 860, spaceBetweenOtherPages: 660,
        itemsPerPage: 4
      ),
      generalKids: new GeneralGameSettingsKids(90, false),
      coins: new CoinsSettings(
        lottery: new CoinsSettings.Lottery(500, 1000),
        worldCoinPrice: 5000,
        screensToShowBuyBox: ImmutableArray.Create(ScreensEnum.CarSelect)
      ),
      levelFinishSettings: new LevelFinishRewards(
        baseCarWinningChance: 0.01f, guaranteedCarWinningAfter: ImmutableArray.Create(3u, 10u, 20u, 35u),
        coinsPerUnit: 0.1f, randomBar: new FRange(-0.15f, 0.1f),
        finishRewardedCooldown: 2.minutes()
      )
    ));

    public static readonly AdvancedMotoGameConfig advanced = new AdvancedMotoGameConfig(
      advancedSettings: new AdvancedSettings(5, 5.minutes(), Defines.ALL_CONTENT_UNLOCKED)
    );
  }
}
