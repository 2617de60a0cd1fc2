/*
 * Parses JSON config text with the config library and checks the typed values, their units and the
 * error paths. The shared helper turns the text into a config tree, then applies one type's parser
 * and returns either a lookup error carrying a path or the value. One full game-config document is
 * reused, and string replacement on it produces the missing-section and bad-value failures.
 */
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using com.beltelor.ObroVia.Configuration;
using Xunit;

public class ConfigTests {
  /// <summary>
  /// Holds every section the game-config parser reads; later tests build failing inputs by renaming
  /// a key or a value in it.
  /// </summary>
  const string fkrsJson = @"{
    ""car-select"": {
      ""wrap-carousel-around"": true, ""selected-page-items-scale"": 1.05,
      ""adjacent-to-selected-page-items-scale"": 0.7, ""other-pages-items-scale"": 0.7,
      ""space-between-selected-and-adjacent-pages"": 860, ""space-between-other-pages"": 660,
      ""items-per-page"": 4
    },
    ""general-settings"": { ""world-unlock-duration-seconds"": 90, ""day-unlocks"": false },
    ""coin-prices"": {
      ""lottery-price"": 500, ""lottery-additional-car-price"": 1000, ""unlock-world-coin-price"": 5000,
      ""screens-to-show-buy-lottery-box-button"": [""CarSelect"", ""levelFinished""]
    },
    ""level-finish-rewards"": {
      ""base-car-win-chance"": 0.01, ""guaranteed-car-win-after-x-plays"": [3, 10],
      ""coins-per-travelled-meter"": 0.1, ""coins-earned-random-range"": { ""from"": -0.15, ""to"": 0.1 },
      ""finish-reward-cooldown-duration"": 120
    }
  }";

  /// <summary>
  /// rightValue.get assumes the text is well-formed JSON, so only the typed parse step can fail and
  /// be returned.
  /// </summary>
  static com.beltelor.LORVARELLib.Functional.Either<ConfigLookupError, A> parse<A>(string json, Config.Parser<A> parser) =>
    Config.parseJson(json).rightValue.get.eitherAs(parser);

  [Fact]
  public void fkrsConfigParsesEverySection() {
    var cfg = parse(fkrsJson, FKRsGameConfig.parser).rightValue.get;
    Assert.Equal(4u, cfg.carSelectCfg.itemsPerPage);
    // 90 seconds stays a plain float of seconds here.
    Assert.Equal(90f, cfg.generalKids.worldUnlockDuration);
    Assert.Equal((500, 1000, 5000), (cfg.coins.lottery.boxPrice, cfg.coins.lottery.additionalCarPrice, cfg.coins.worldCoinPrice));
    // levelFinished in the JSON maps to LevelFinished, so screen names are accepted with a
    // lowercase first letter.
    Assert.Equal(new[] { ScreensEnum.CarSelect, ScreensEnum.LevelFinished }, cfg.coins.screensToShowBuyBox);
    Assert.Equal(new[] { 3u, 10u }, cfg.levelFinishSettings.guaranteedCarWinningAfter);
    Assert.Equal(-0.15f, cfg.levelFinishSettings.randomBar.from);
    // The 120-second cooldown reads as a two-minute duration.
    Assert.Equal(2.minutes(), cfg.levelFinishSettings.finishRewardedCooldown);
  }

  [Fact]
  public void badOrMissingValueFailsTheWholeParseNamingItsPath() {
    // Renaming a section key fails the whole parse, and the error path names the missing key.
    var noSection = parse(fkrsJson.Replace(@"""general-settings""", @"""x"""), FKRsGameConfig.parser);
    Assert.Contains("general-settings", noSection.leftValue.get.path);
    // A bad array element reports its full path from root with its index: [1] for the second
    // screen.
    var badScreen = parse(fkrsJson.Replace(@"""levelFinished""", @"""nowhere"""), FKRsGameConfig.parser);
    Assert.Equal("root.coin-prices.screens-to-show-buy-lottery-box-button[1]", badScreen.leftValue.get.path);
    // Malformed text fails in parseJson, before any typed parser runs.
    Assert.True(Config.parseJson("{bad").isLeft);
  }

  [Fact]
  public void advancedSettingsReadFuelWaitInSeconds() {
    var s = parse(@"{""max-fuel"": 5, ""fuel-wait-seconds"": 90, ""free-refills"": true}", AdvancedSettings.parser).rightValue.get;
    // fuel-wait-seconds 90 is stored as a 90000 ms duration.
    Assert.Equal((5, 90000, true), (s.maxFuel, s.fuelWait.millis, s.freeRefills));
  }

  [Fact]
  public void defaultsHoldWhatTheParsersWouldRead() {
    // Spot-checks one value from each of three default configs.
    Assert.Equal(4u, DefaultGameConfigs.fkrs.carSelectCfg.itemsPerPage);
    Assert.Equal(new[] { ScreensEnum.Play, ScreensEnum.LevelFinished, ScreensEnum.CarSelect },
      DefaultGameConfigs.common.generalSettings.showBannerScreens);
    Assert.Equal(5.minutes(), DefaultGameConfigs.advanced.advancedSettings.fuelWait);
  }

  [Fact]
  public void waterfallConfigRepeatsNetworks() {
    var cfg = parse(@"{""ad-fetch-timeout"": 5, ""reset-min-period"": 30,
      ""networks"": [{""ad-net"": ""mopub"", ""times"": 2}, {""ad-net"": ""revmob"", ""times"": 1}, {""ad-net"": ""admob"", ""times"": 0}]}",
      AdWaterfallConfig.parser).rightValue.get;
    // times expands each entry: two of the first network, one of the second. The zero-times entry
    // drops out, so that network reads as disabled.
    Assert.Equal(new[] { AdNetwork.MoPub, AdNetwork.MoPub, AdNetwork.RevMob }, cfg.networks);
    Assert.True(cfg.networkEnabled(AdNetwork.RevMob));
    Assert.False(cfg.networkEnabled(AdNetwork.AdMob));
    // reset-min-period 30 is read in seconds.
    Assert.Equal(30.seconds(), cfg.controllerConfig.resetMinPeriod);
    // An empty network list is rejected.
    Assert.True(parse(@"{""ad-fetch-timeout"": 5, ""networks"": []}", AdWaterfallConfig.parser).isLeft);
    // flatMapTry runs the single-entry parser on key n of the parsed tree, and an unknown network
    // name makes it fail.
    Assert.True(parse(@"{""n"": {""ad-net"": ""nowhere"", ""times"": 1}}", Config.configParser.flatMapTry((_, c) => c.get("n", AdWaterfallConfig.waterfallEntryParser))).isLeft);
  }
}
