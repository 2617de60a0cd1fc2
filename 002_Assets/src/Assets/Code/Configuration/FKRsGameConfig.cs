/*
 * Declares the data structs of a game-specific config and the parsers that build them from a
 * config tree. `FKRsGameCfgData.parser` reads four named subsections and hands each to its own
 * parser. `FKRsGameConfig.parser` then wraps the result in a class whose properties forward to the
 * struct. The same structs are also built directly, without parsing, for the built-in defaults.
 * `NoGameSpecificConfig` is a single shared instance that carries no data.
 */
using System.Collections.Immutable;
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.Init;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Configuration {
  /// <summary>
  /// Plain value holder for the four parsed subsections. All fields are readonly and set only by
  /// the constructor.
  /// </summary>
  public struct FKRsGameCfgData {
    public readonly CarSelectCfg carSelectCfg;
    public readonly GeneralGameSettingsKids generalKids;
    public readonly CoinsSettings coins;
    public readonly LevelFinishRewards levelFinishSettings;

    public FKRsGameCfgData(
      CarSelectCfg carSelectCfg, GeneralGameSettingsKids generalKids,
      CoinsSettings coins, LevelFinishRewards levelFinishSettings
    ) {
      this.carSelectCfg = carSelectCfg;
      this.generalKids = generalKids;
      this.coins = coins;
      this.levelFinishSettings = levelFinishSettings;
    }

    /// <summary>
    /// Each subsection is read by key and passed to its own parser. The lambda reads those parser
    /// fields only when it runs, so their declaration below this field does not leave them null
    /// here.
    /// </summary>
    public static readonly Config.Parser<FKRsGameCfgData> parser = Config.configParser.flatMapTry(
      (path, subConfig) => new FKRsGameCfgData(
        carSelectCfg: subConfig.get("car-select", carSelectCfgParser),
        generalKids: subConfig.get("general-settings", generalGameSettingsKidsParser),
        coins: subConfig.get("coin-prices", coinsSettingsParser),
        levelFinishSettings: subConfig.get("level-finish-rewards", levelFinishRewardsParser)
      )
    );

    /// <summary>
    /// Each key maps one-to-one onto a constructor argument. `items-per-page` is read with
    /// `getUInt`, matching the `uint` field, while the spacing values are read as signed ints.
    /// </summary>
    public static readonly Config.Parser<CarSelectCfg> carSelectCfgParser = Config.configParser.flatMapTry(
      (path, cfg) => new CarSelectCfg(
        wrapCarouselAround: cfg.getBool("wrap-carousel-around"),
        selectedPageItemsScale: cfg.getFloat("selected-page-items-scale"),
        adjacentToSelectedPageItemsScale: cfg.getFloat("adjacent-to-selected-page-items-scale"),
        otherPagesItemsScale: cfg.getFloat("other-pages-items-scale"),
        spaceBetweenSelectedAndAdjacentPages: cfg.getInt("space-between-selected-and-adjacent-pages"),
        spaceBetweenOtherPages: cfg.getInt("space-between-other-pages"),
        itemsPerPage: cfg.getUInt("items-per-page")
      )
    );

    /// <summary>
    /// Reads a float number of seconds and a bool flag under `general-settings`.
    /// </summary>
    public static readonly Config.Parser<GeneralGameSettingsKids> generalGameSettingsKidsParser =
      Config.configParser.flatMapTry(
        (path, cfg) => new GeneralGameSettingsKids(
          worldUnlockDurationSeconds: cfg.getFloat("world-unlock-duration-seconds"),
          dayUnlocks: cfg.getBool("day-unlocks")
        )
      );

    /// <summary>
    /// The two lottery prices and the world price are passed by position, so their order must match
    /// the constructors. The screen list is parsed element by element with
    /// `GameConfigCommon.screensParser` and then turned into an `ImmutableArray`.
    /// </summary>
    public static readonly Config.Parser<CoinsSettings> coinsSettingsParser = Config.configParser.flatMapTry(
      (path, cfg) => new CoinsSettings(
        new CoinsSettings.Lottery(
          cfg.getInt("lottery-price"),
          cfg.getInt("lottery-additional-car-price")
        ),
        cfg.getInt("unlock-world-coin-price"),
        screensToShowBuyBox: cfg.getList("screens-to-show-buy-lottery-box-button", GameConfigCommon.screensParser)
          .ToImmutableArray()
      )
    );

    /// <summary>
    /// The guaranteed-win list is parsed as unsigned ints. The cooldown is read through
    /// `Duration.configParser` as a nested value, whereas the other fields use the typed getters.
    /// </summary>
    public static readonly Config.Parser<LevelFinishRewards> levelFinishRewardsParser = Config.configParser.flatMapTry(
      (path, cfg) => new LevelFinishRewards(
        baseCarWinningChance: cfg.getFloat("base-car-win-chance"),
        guaranteedCarWinningAfter: cfg.getList("guaranteed-car-win-after-x-plays", Config.uintParser)
          .ToImmutableArray(),
        coinsPerUnit: cfg.getFloat("coins-per-travelled-meter"),
        randomBar: cfg.getFRange("coins-earned-random-range"),
        finishRewardedCooldown: cfg.get("finish-reward-cooldown-duration", Duration.configParser)
      )
    );
  }

  /// <summary>
  /// Class wrapper around `FKRsGameCfgData` that implements the config interfaces.
  /// </summary>
  public class FKRsGameConfig : IGameSpecificConfig, IImmediateConfig {
    public const uint version = 4;

    public readonly FKRsGameCfgData data;
    /// <summary>
    /// `data` is a struct, so each of these properties returns a copy of the nested struct.
    /// Changing the copy does not affect the stored config.
    /// </summary>
    public CarSelectCfg carSelectCfg { get { return data.carSelectCfg; } }
    public GeneralGameSettingsKids generalKids { get { return data.generalKids; } }
    public CoinsSettings coins { get { return data.coins; } }
    public LevelFinishRewards levelFinishSettings { get { return data.levelFinishSettings; } }

    public FKRsGameConfig(FKRsGameCfgData data) {
      this.data = data;
    }

    /// <summary>
    /// Delegates to the struct's default `ToString`, so nested values are printed only as far as
    /// `FKRsGameCfgData` formats them.
    /// </summary>
    public override string ToString() {
      return $"{nameof(FKRsGameConfig)}[" +
             $"{nameof(data)}: {data}" +
             "]";
    }

    /// <summary>
    /// Runs the struct parser and wraps a successful result in a new `FKRsGameConfig`.
    /// </summary>
    public static readonly Config.Parser<FKRsGameConfig> parser = FKRsGameCfgData.parser.map(
      (path, t) => new FKRsGameConfig(t)
    );
  }

  /// <summary>
  /// The private constructor leaves `instance` as the only way to obtain this class from outside.
  /// </summary>
  public class NoGameSpecificConfig : IGameSpecificConfig, IImmediateConfig {
    NoGameSpecificConfig() {}
    public static NoGameSpecificConfig instance = new NoGameSpecificConfig();
  }

  /// <summary>
  /// Coin prices plus the screens whose value is stored as `screensToShowBuyBox`. Prices are signed
  /// ints here.
  /// </summary>
  public struct CoinsSettings {
    public readonly Lottery lottery;
    public readonly int worldCoinPrice;
    public readonly ImmutableArray<ScreensEnum> screensToShowBuyBox;

    public CoinsSettings(Lottery lottery, int worldCoinPrice, ImmutableArray<ScreensEnum> screensToShowBuyBox) {
      this.lottery = lottery;
      this.worldCoinPrice = worldCoinPrice;
      this.screensToShowBuyBox = screensToShowBuyBox;
    }

    /// <summary>
    /// Holds the two lottery prices, in the same order as the lottery keys read by
    /// `coinsSettingsParser`.
    /// </summary>
    public struct Lottery {
      public readonly int boxPrice;
      public readonly int additionalCarPrice;

      public Lottery(int boxPrice, int additionalCarPrice) {
        this.boxPrice = boxPrice;
        this.additionalCarPrice = additionalCarPrice;
      }

      public override string ToString() {
        return $"{nameof(Lottery)}[" +
               $"{nameof(boxPrice)}: {boxPrice}, " +
               $"{nameof(additionalCarPrice)}: {additionalCarPrice}" +
               "]";
      }
    }

    public override string ToString() {
      return $"{nameof(CoinsSettings)}[" +
             $"{nameof(lottery)}: {lottery}, " +
             $"{nameof(worldCoinPrice)}: {worldCoinPrice}, " +
             $"{nameof(screensToShowBuyBox)}: {screensToShowBuyBox}, " +
             "]";
    }
  }

  /// <summary>
  /// Rewards settings for a finished level. `guaranteedCarWinningAfter` keeps its values in the
  /// order they were listed in config, and `randomBar` is an `FRange` read from
  /// `coins-earned-random-range`.
  /// </summary>
  public struct LevelFinishRewards {
    public readonly float baseCarWinningChance;
    public readonly ImmutableArray<uint> guaranteedCarWinningAfter;
    public readonly float coinsPerUnit;
    public readonly FRange randomBar;
    public readonly Duration finishRewardedCooldown;

    public LevelFinishRewards(
      float baseCarWinningChance, ImmutableArray<uint> guaranteedCarWinningAfter, float coinsPerUnit, FRange randomBar,
      Duration finishRewardedCooldown
    ) {
      this.baseCarWinningChance = baseCarWinningChance;
      this.guaranteedCarWinningAfter = guaranteedCarWinningAfter;
      this.coinsPerUnit = coinsPerUnit;
      this.randomBar = randomBar;
      this.finishRewardedCooldown = finishRewardedCooldown;
    }

    public override string ToString() {
      return $"{nameof(LevelFinishRewards)}[" +
             $"{nameof(baseCarWinningChance)}: {baseCarWinningChance}, " +
             $"{nameof(guaranteedCarWinningAfter)}: {guaranteedCarWinningAfter}, " +
             $"{nameof(coinsPerUnit)}: {coinsPerUnit}, " +
             $"{nameof(randomBar)}: {randomBar}, " +
             $"{nameof(finishRewardedCooldown)}: {finishRewardedCooldown}, " +
             "]";
    }
  }

  /// <summary>
  /// Holds a single world coin price, typed `uint`.
  /// </summary>
  public struct WorldBuyScreen {
    public readonly uint worldCoinPrice;

    public WorldBuyScreen(uint worldCoinPrice) {
      this.worldCoinPrice = worldCoinPrice;
    }

    public override string ToString() {
      return $"{nameof(WorldBuyScreen)}[" +
             $"{nameof(worldCoinPrice)}: {worldCoinPrice}, " +
             "]";
    }
  }

  /// <summary>
  /// The constructor takes its parameters in a different order from the field declarations. The
  /// callers here use named arguments, so reordering parameters will not silently swap values at
  /// those call sites.
  /// </summary>
  public struct CarSelectCfg {
    public readonly uint itemsPerPage;
    public readonly int spaceBetweenSelectedAndAdjacentPages;
    public readonly int spaceBetweenOtherPages;

    public readonly float selectedPageItemsScale;
    public readonly float adjacentToSelectedPageItemsScale;
    public readonly float otherPagesItemsScale;

    public readonly bool wrapCarouselAround;

    /// <summary>
    /// Assigns every field, which a struct constructor requires. The order of the assignments has
    /// no effect.
    /// </summary>
    public CarSelectCfg(
      bool wrapCarouselAround, float selectedPageItemsScale, float adjacentToSelectedPageItemsScale,
      float otherPagesItemsScale, int spaceBetweenSelectedAndAdjacentPages,
      int spaceBetweenOtherPages, uint itemsPerPage
    ) {
      this.wrapCarouselAround = wrapCarouselAround;
      this.adjacentToSelectedPageItemsScale = adjacentToSelectedPageItemsScale;
      this.selectedPageItemsScale = selectedPageItemsScale;
      this.spaceBetweenSelectedAndAdjacentPages = spaceBetweenSelectedAndAdjacentPages;
      this.itemsPerPage = itemsPerPage;
      this.spaceBetweenOtherPages = spaceBetweenOtherPages;
      this.otherPagesItemsScale = otherPagesItemsScale;
    }

    /// <summary>
    /// Prints each field by name for logging.
    /// </summary>
    public override string ToString() {
      return $"{nameof(CarSelectCfg)}[" +
             $"{nameof(itemsPerPage)}: {itemsPerPage}, " +
             $"{nameof(spaceBetweenSelectedAndAdjacentPages)}: {spaceBetweenSelectedAndAdjacentPages}, " +
             $"{nameof(spaceBetweenOtherPages)}: {spaceBetweenOtherPages}, " +
             $"{nameof(selectedPageItemsScale)}: {selectedPageItemsScale}, " +
             $"{nameof(adjacentToSelectedPageItemsScale)}: {adjacentToSelectedPageItemsScale}, " +
             $"{nameof(otherPagesItemsScale)}: {otherPagesItemsScale}, " +
             $"{nameof(wrapCarouselAround)}: {wrapCarouselAround}, " +
             "]";
    }
  }
}
