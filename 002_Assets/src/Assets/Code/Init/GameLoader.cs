/*
 * Start runs as a coroutine through the named stages. Each stage is framed by start and finish
 * calls that log, time it and advance the loading-bar fraction that OnGUI draws. The three config
 * layers (common, game or game-advanced, and ObroVia) begin fetching together and are polled until
 * all are done. Each layer then falls back on its cache, and the two game layers also fall back on
 * built-in defaults. Analytics, billing, models, notifications, batch and ads are then set up in
 * that order. Their results go to MainControllerFKRs.run, whose callbacks build the ads, the
 * screens and the purchases. Stage timings are held until analytics exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Init.LocalNotification;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Sounds;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.caching;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Android;
using com.beltelor.ObroVia.Components.MouseCursor;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Data;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.Services;
using GreedyGame.Runtime;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.Code.Init {
  /// <summary>
  /// The start component of the first scene: runs the stages of InitStageName in order, drawing
  /// the loading bar, and hands the game to MainControllerFKRs with the parts that the scene's
  /// game type needs.
  /// </summary>
  public class GameLoader : MonoBehaviour {
    public DataForGameType gameData;
    /// <summary>
    /// Optional. When it is unset, OnGUI takes the bar style from gameData.loadingStyle.
    /// </summary>
    public LoaderStyle loaderStyle;
    public SpriteRenderer background;
    public Ferr2DT_PathTerrain menuTerrain;
    public AudioSource backgroundAudio;
    public Camera canvasCamera;
    public Canvas canvas;
    /// <summary>
    /// Becomes the template of the global AudioPlayer in the MiscInit stage.
    /// </summary>
    public AudioBinding audioTemplate;
    public ChainBackgroundPlayer chainBackgroundPlayer;
    public ChainBackgroundAudio chainBackgroundAudio;
    /// <summary>
    /// Optional. When it is absent, cursor stays null and the more-games module gets a fixed zero
    /// screen position.
    /// </summary>
    public ControllerMouseCursor mouseCursor;

    /// <summary>
    /// configFetchTimeout limits each layer's fetch. licenceTimeout is given to the Android licence
    /// check.
    /// </summary>
    static readonly Duration configFetchTimeout = 5.seconds(), licenceTimeout = 10.seconds();
    static readonly ILog log = Log.defaultLogger.withScope(nameof(GameLoader));

    /// <summary>
    /// total runs from the moment the component is created. stage is restarted at each stage start,
    /// so its elapsed time covers one stage.
    /// </summary>
    readonly Stopwatch total = Stopwatch.StartNew(), stage = new Stopwatch();
    /// <summary>
    /// Analytics is created only in InitObroVia, so the timings of earlier stages wait here.
    /// reportTimings sends them and clears the list, so each timing is sent once.
    /// </summary>
    readonly List<AE_Loader_StageTiming> timings = new List<AE_Loader_StageTiming>();
    Option<CyteRo> analytics;
    /// <summary>
    /// A fraction from 0 to 1. OnGUI stops drawing the bar once it reaches 1.
    /// </summary>
    float progress;

    /// <summary>
    /// Builds a new StageReporting on each read, so Start reads it once and keeps that one.
    /// </summary>
    StageReporting<InitStageName> stageReporting => new StageReporting<InitStageName>(
      name => {
        log.info($"Stage {name}");
        stage.Restart();
      },
      name => {
        timings.Add(new AE_Loader_StageTiming(name.ToString(), new Duration(stage.Elapsed), new Duration(total.Elapsed)));
        foreach (var a in analytics) reportTimings(a);
        // This relies on the InitStageName values running 0, 1, 2 and so on in stage order. With
        // 10 stages, finishing stage 2 gives 3 / 10 = 0.3. The last stage gives exactly 1.
        progress = (float) (name + 1) / Enum.GetValues(typeof(InitStageName)).Length;
      }
    );

    void reportTimings(CyteRo a) {
      foreach (var t in timings) a.report(t);
      timings.Clear();
    }

    /// <summary>One layer of the remote config: where it comes from, and how it is read.</summary>
    class ConfigLayer<A> {
      readonly string name;
      readonly Config.Parser<A> parser;
      readonly ICachedBlob<byte[]> cache;
      readonly Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithURLAndCfgVer>> fetched;

      /// <summary>
      /// The fetch starts in the constructor, so layers created one after another fetch at the same
      /// time. A custom URL replaces the production list with that single URL. The cache file is
      /// named "config-" plus the layer name.
      /// </summary>
      public ConfigLayer(string name, Option<Url> customUrl, CfgVer cfgVer, Config.Parser<A> parser) {
        this.name = name;
        this.parser = parser;
        cache = new FileCachedBlob($"config-{name}");
        var urls = customUrl.fold(ConfigUrls.PRODUCTION_URLS, url => ImmutableArray.Create(url));
        fetched = LORVARELConfigFetcher.instance.fetch(
          cfgVer, LORVARELGeocoder.instance.androidCountryCode.value.flatten().map(c => new GeocodeResult(c)),
          configFetchTimeout, new LORVARELConfigFetcherUrls(urls, checkServerHeaders: true), F.none<int>(), log
        );
      }

      /// <summary>
      /// Becomes true once the fetch has completed, whether it succeeded or failed.
      /// </summary>
      public bool done => fetched.isCompleted;

      /// <summary>The fetched config, else the last good one, else None.</summary>
      public Option<A> config(ITiming timing) {
        // Logs any error from applying the parser and gives the parsed value, or None.
        Fn<ConfigJsonWithURL, Option<A>> apply = json => {
          var res = LORVARELConfigCreator.apply(json, parser, timing);
          foreach (var err in res.leftValue) log.error($"Config {name} can't be applied: {err}");
          return res.rightValue;
        };
        // Start calls this only after done is true, so fetched.value is set. A failed fetch gives
        // no JSON here.
        foreach (var json in fetched.value.flatMap(e => e.rightValue)) {
          var cfg = apply(json.configJson);
          if (cfg.isSome) {
            // The cache is written only with JSON that the parser accepted. It therefore always
            // holds the last config that could be applied.
            ConfigJsonWithURLCacheOps.instance.store(cache, json.configJson, log);
            return cfg;
          }
        }
        log.warn($"Config {name} not fetched, using the cached one if any");
        // The cached JSON is parsed again with the current parser, so a cached config that this
        // parser rejects also gives None.
        return ConfigJsonWithURLCacheOps.instance.read(cache, log).flatMap(apply);
      }
    }

    /// <summary>
    /// Each "yield return null" waits one frame, so the loading bar is redrawn between stages.
    /// </summary>
    IEnumerator Start() {
      var reporting = stageReporting;
      var timing = new Timing(log);
      // Before the first Update, so the chain player never runs without its chain.
      if (chainBackgroundPlayer) {
        chainBackgroundPlayer.init(chainBackgroundAudio);
        // The chain follows the music setting muted, so its clips stay in step.
        Settings.musicEnabled.subscribe(on => {
          foreach (var source in chainBackgroundPlayer.GetComponents<AudioSource>()) source.mute = !on;
        });
      }

      reporting.start(InitStageName.StartFetchConfigs);
      // This single test chooses the game layer's name, parser and default. It also chooses
      // between the coin model and the advanced model, and lets the casts further down succeed.
      var isAdvanced = gameData is DataForGameTypeAdvanced;
      var commonLayer = new ConfigLayer<GameConfigCommon>(
        "game-common", GeneratedBuildInfo.customTestGameCommonConfig, new CfgVer("1"), GameConfigCommon.parser
      );
      var gameLayer = new ConfigLayer<IGameSpecificConfig>(
        isAdvanced ? "game-advanced" : "game", GeneratedBuildInfo.customTestGameConfig, new CfgVer(FKRsGameConfig.version.ToString()),
        isAdvanced
          ? AdvancedMotoGameConfig.parser.map(c => (IGameSpecificConfig) c)
          : FKRsGameConfig.parser.map(c => (IGameSpecificConfig) c)
      );
      var obroViaLayer = new ConfigLayer<LORVARELConfig>(
        "obrovia", GeneratedBuildInfo.customObroViaTestConfig, LORVARELConfig.cfgVer, LORVARELConfig.parser
      );
      reporting.finish(InitStageName.StartFetchConfigs);

      // The loop polls once per frame until every layer's fetch has completed.
      reporting.start(InitStageName.WaitingForConfigs);
      while (!(commonLayer.done && gameLayer.done && obroViaLayer.done)) yield return null;
      reporting.finish(InitStageName.WaitingForConfigs);

      reporting.start(InitStageName.ParsingGameConfig);
      yield return null;
      // Without a fetched or cached common config, the built-in defaults are used. The default for
      // the game layer is chosen lazily, by game type.
      var commonConfig = commonLayer.config(timing).getOrElse(DefaultGameConfigs.common);
      var gameConfig = gameLayer.config(timing).getOrElse(() =>
        isAdvanced ? DefaultGameConfigs.advanced : (IGameSpecificConfig) DefaultGameConfigs.fkrs
      );
      // This stays an Option with no default. Without it the whitelists keep their stored values,
      // and AdsInitPart gets no factory, so no ads are created.
      var obroViaConfig = obroViaLayer.config(timing);
      reporting.finish(InitStageName.ParsingGameConfig);

      reporting.start(InitStageName.InitObroVia);
      yield return null;
      LORVARELErrorReporting.init();
      Log.defaultLogger.readLogLevel();
      // The ObroVia config's whitelists replace the stored ones; without any they stay.
      foreach (var w in obroViaConfig.flatMap(c => c.analyticsEventWhitelist)) {
        CyteRoSettings.instance.gaWhitelist.value = w.gaWhitelist;
        CyteRoSettings.instance.firebaseWhitelist.value = w.firebaseWhitelist;
      }
      // From here analytics exists, so each stage's timing is reported as soon as that stage
      // finishes.
      var cyteRo = CyteRoImpl.create(new GoogleAnalytics.RecordingGAClient(), new Flurry.FlurryAgentStandIn(), log);
      analytics = F.some(cyteRo);
      // Sends the timings of the stages that finished before analytics existed.
      reportTimings(cyteRo);
      // Billing is given every product the game data lists, by its SKU for the running platform.
      // Any platform other than Android or iPhone gets the editor init data.
      var iab = TLPIAB.create(
        cyteRo,
        Application.platform == RuntimePlatform.Android
          ? new TLPIAB.AndroidInitData(GeneratedBuildInfo.androidPublicKey)
          : Application.platform == RuntimePlatform.IPhonePlayer
            ? TLPIAB.IOSInitData.instance : (TLPIAB.InitData) TLPIAB.EditorInitData.instance,
        gameData.allIAPs().Select(iap => iap.iap.skuForCurrentPlatform).ToImmutableArray()
      );
      reporting.finish(InitStageName.InitObroVia);

      reporting.start(InitStageName.MiscInit);
      yield return null;
      AudioPlayer.init(new AudioPlayer(audioTemplate));
      RocqAnalytics.instance.initialize();
      // The check runs only on Android. A refusal that arrives later and an exception thrown at
      // once are both only logged, and loading goes on either way.
      if (Application.platform == RuntimePlatform.Android)
        F.doTry(() => LVLChecker.check(licenceTimeout, GeneratedBuildInfo.androidPublicKey)).voidFold(
          check => check.onComplete(refused => { foreach (var reason in refused) log.warn($"Licence check refused: {reason}"); }),
          e => log.warn($"Licence check refused: {e.Message}")
        );
      reporting.finish(InitStageName.MiscInit);

      reporting.start(InitStageName.ModelsInit);
      yield return null;
      // The models and the batch config share this one flag.
      var batchUnlockedAll = RxRef.a(false);
      var models = new ModelsInitPart(gameData, iab, batchUnlockedAll, cyteRo, timing);
      // A world locked now has its reminder scheduled when it unlocks.
      var notifications = new LocalNotifications(UTNotifications.Manager.Instance);
      // The scheduler's static constructor registers its debug console entries.
      RuntimeHelpers.RunClassConstructor(typeof(LocalNotificationScheduler).TypeHandle);
      // Only worlds still locked now are watched. subscribeForOneEvent schedules the reminder
      // once, on the first unlock.
      foreach (var w in models.wModels.Where(w => !w.isUnlocked.value)) w.isUnlocked.filter(u => u).subscribeForOneEvent(_ =>
        LocalNotificationScheduler.scheduleUnlockWorldNotification(notifications, DateTime.Now, w.binding.notificationTexts, log, cyteRo)
      );
      // A reminder the player opens is reported.
      notifications.receivedNotifications.filter(n => LocalNotificationScheduler.checkUserDataIsLocalNotification(n.userData))
        .subscribe(n => cyteRo.report(new AE_LocalNotificationOpened(new LocalNotificationId(n.id), DateTime.Now, n.userData)));
      reporting.finish(InitStageName.ModelsInit);

      reporting.start(InitStageName.BatchInit);
      yield return null;
      // Batch is set up only when createBatchCfg gives a config.
      foreach (var cfg in BatchGameSupport.instance.createBatchCfg(models.wModels, batchUnlockedAll, cyteRo, null))
        BatchSupport.init(cfg);
      reporting.finish(InitStageName.BatchInit);

      reporting.start(InitStageName.LORVARELAdsInit);
      yield return null;
      // Ads are built by a factory only when the ObroVia config exists. The common config decides
      // at which level load the factory runs.
      var adsPart = new AdsInitPart(
        obroViaConfig.map(cfg => (Fn<LORVARELAds>) (() => new LorvarelAdsImpl(cfg, cyteRo, iab, F.some<ITiming>(timing)))),
        commonConfig.initSettings.initLORVARELAdsAtNthLevelLoad
      );
      // Anything ever bought (no-ads, a world, a car, the batch unlock) turns banners and interstitials off.
      adsPart.ads.onComplete(a => models.somethingEverPurchased.subscribe(bought => { if (bought) a.suicide(); }));
      // GreedyGame's native ads are fetched where the data names its game.
      if (!string.IsNullOrEmpty(gameData.greedyGame?.gameId))
        new GreedyGameLORVARELManager(new GreedyGameInstance(new RealGreedyGameAgent(new GreedyGameAgent()), log), gameData.greedyGame);
      reporting.finish(InitStageName.LORVARELAdsInit);

      // Stays null without a mouseCursor component. The more-games module then gets a fixed zero
      // position.
      var cursor = mouseCursor ? new ControllerMouseCursor.Init(mouseCursor, RxVal.a(canvas)) : null;
      // Start waits for run to finish before the GC stage. run is handed the ads part, a screens
      // factory that receives the selected world and the ads, and the purchases part.
      yield return MainControllerFKRs.run(
        new MainControllerCommonArgs(
          reporting, gameData, background, menuTerrain, backgroundAudio, models, canvasCamera, cursor
        ),
        () => adsPart,
        (selectedWorld, ads) => {
          // Starts as false and mirrors the ads' flag once the ads exist. GameCoinsModel can
          // therefore be built before the ads are.
          var incentivizedAdAvailable = RxRef.a(false);
          ads.ads.onComplete(a => a.incentivizedAdAvailable.subscribe(v => incentivizedAdAvailable.value = v));
          // The advanced type gets an AdvancedGameModel and no coin model. Every other type gets a
          // coin model and no advanced model.
          var args = new ScreensInitPartArgs(
            gameData, models.wModels, selectedWorld,
            isAdvanced ? F.none<GameCoinsModel>() : F.some(new GameCoinsModel(incentivizedAdAvailable)),
            isAdvanced
              ? F.some(new AdvancedGameModel(((AdvancedMotoGameConfig) gameConfig).advancedSettings, (DataForGameTypeAdvanced) gameData))
              : F.none<AdvancedGameModel>(),
            gameConfig, cyteRo, ads.ads, iab, GameFlavor.FKRs, canvas.transform
          );
          // The pony type also gets its customize screen, instantiated under the canvas.
          var part = gameData is DataForGameTypePony pony
            ? new ScreensInitPartPony(args, new PonyCustomizeScreen.Init(Instantiate(pony.ponyScreenPrefab, canvas.transform), args.ads))
            : new ScreensInitPart(args, ImmutableList<IScreen>.Empty);
          // Where the data names the more-games module, its screens list the games of the xpromo
          // config, fetched as the other configs are; its subsystem starts once the fetch is done.
          if (gameData.tryMoreGamesLORVARELModule) {
            var xpromoLayer = new ConfigLayer<TLPXPromoConfig>(
              "xpromo", GeneratedBuildInfo.customXPromoTestConfig | GeneratedBuildInfo.xpromoUrl, new CfgVer("1"),
              TLPXPromoConfig.parser
            );
            // The subsystem's source gives the layer only once its fetch is done, so tryInit does
            // nothing before then.
            var xpromo = DelayedInitSubsystem.a<ConfigLayer<TLPXPromoConfig>, TLPXPromoConfig>(
              () => F.some(xpromoLayer).filter(l => l.done), l => l.config(timing), "xpromo", log, cyteRo
            );
            // Called every half second. fetched is read before tryInit, so the call that returns
            // false has already run tryInit with the finished layer.
            ASync.EveryXSeconds(0.5f, () => {
              var fetched = xpromoLayer.done;
              xpromo.tryInit();
              return !fetched;
            });
            part.initMoreGames(
              new TryMoreGamesLORVARELModule.Init(
                gameData.tryMoreGamesLORVARELModule, cyteRo, xpromo, part.screenEvents, canvasCamera,
                cursor != null ? cursor.cursorPosition : RxVal.a(new ScreenPosition(Vector2.zero))
              ),
              commonConfig.generalSettings.startScreenMoreGamesEnabled
            );
          }
          // A banner shows on the screens the config lists, and hides on the others; one that loads
          // while such a screen shows none is shown then.
          ads.ads.onComplete(a => {
            // A screen shows a banner only when its screen type is in the common config's
            // showBannerScreens.
            bool listsBanner(IScreen screen) => commonConfig.generalSettings.showBannerScreens.Contains(screen.screenType);
            part.sc.active.subscribe(screen => {
              if (listsBanner(screen)) a.showBanner(screen.screenType.ToString());
              else a.hideBanner();
            });
            // Once a second, if the active screen lists banners, none is showing and one has
            // loaded, the banner is shown. This covers a banner that loads after the screen became
            // active. The callback always returns true.
            ASync.EveryXSeconds(1, () => {
              var screen = part.sc.active.value;
              if (listsBanner(screen) && a.bannerShowing.value.isEmpty && a.bannerLoaded) a.showBanner(screen.screenType.ToString());
              return true;
            });
          });
          return part;
        },
        screens => new PurchasesInitPart(iab)
      );

      // Runs after MainControllerFKRs.run has finished, so loading garbage can be collected.
      reporting.start(InitStageName.GC);
      yield return null;
      GC.Collect();
      reporting.finish(InitStageName.GC);
    }

    void OnGUI() {
      if (progress >= 1) return;
      // When loaderStyle is unset, the style comes from gameData.
      var style = loaderStyle ? loaderStyle.loadingBarStyle : gameData.loadingStyle;
      GUI.color = style.graphicColor;
      // The bar starts at 10% from the left and 90% down, and its width is 80% of the screen times
      // progress. On a 1000 px wide screen at 0.5 it is 400 px wide.
      GUI.Box(new Rect(Screen.width * 0.1f, Screen.height * 0.9f, Screen.width * 0.8f * progress, 20), GUIContent.none, new GUIStyle());
    }
  }
}
