/*
 * Parses the remote config tree into one immutable object holding the optional banner,
 * interstitial and rewarded formats, the offerwalls, the no-ads purchase SKU, one settings struct
 * per ad network and optional analytics event whitelists. The static parser reads each key with a
 * sub-parser built by section, which applies a constructor function to the node once configParser
 * has read it as an IConfig. Only the three ad formats and the whitelist are wrapped in optParser;
 * the offerwalls, IAP and every network section are read without it. The small structs that follow
 * hold per-network values and, except the one with only an SDK key, print them through ToString.
 */
using System;
using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using UnityEngine;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>
  /// The ObroVia layer of the remote config: the ad formats with their waterfalls, offerwalls,
  /// the no-ads purchase and the settings of each ad network.
  /// </summary>
  public class LORVARELConfig {
    /// <summary>
    /// Passed to the fetcher by fetchObroViaCfg, which sends its value as the cfg-ver query
    /// parameter and stamps it on the fetched result alongside the JSON.
    /// </summary>
    public static readonly CfgVer cfgVer = new CfgVer("1");

    /// <summary>
    /// Read from the banner key: a type enum plus the same node parsed again as AdWaterfallConfig
    /// through as_, so the waterfall keys sit beside type.
    /// </summary>
    public readonly Option<BannerCfg> banner;
    /// <summary>
    /// Its section holds refresh period, first-interstitial delay and cooldown as whole seconds
    /// read with getInt, next to the waterfall keys read through as_.
    /// </summary>
    public readonly Option<InterstitialsCfg> interstitials;
    /// <summary>
    /// Here the whole section is only a waterfall, turned into IncentivizedCfg by map, so it has no
    /// keys of its own.
    /// </summary>
    public readonly Option<IncentivizedCfg> incentivized;
    /// <summary>
    /// Read from offerwalls: an entries list, each entry through OfferwallEntry.parser, and the
    /// disable-for-no-ads flag.
    /// </summary>
    public readonly OfferwallsCfg offerwalls;
    /// <summary>
    /// Built from the no-ads-sku string found inside the iap sub-config.
    /// </summary>
    public readonly IAPData iapData;
    /// <summary>
    /// From here on each network has its own key read by section without optParser, unlike the ad
    /// formats above.
    /// </summary>
    public readonly AdBuddizCfg adBuddiz;
    public readonly AdmobCfg admob;
    public readonly AmazonCfg amazon;
    public readonly AppLovinCfg appLovin;
    public readonly AppNextCfg appNext;
    public readonly FlyMobCfg flyMob;
    /// <summary>
    /// Its three placement ids are read with longParser, both banner sizes through getSize, and the
    /// age group and gender as optional enums.
    /// </summary>
    public readonly InMobiCfg inMobi;
    /// <summary>
    /// skip-mode is read as a string and then mapped through InneractiveInterstitialSkip.parse; age
    /// and gender are optional, keywords uses optString.
    /// </summary>
    public readonly InneractiveCfg inneractive;
    public readonly MediaBrixCfg mediabrix;
    public readonly MobFoxCfg mobFox;
    public readonly MoPubCfg moPub;
    /// <summary>
    /// Both banner rects come through rectParser, so each needs x, y, w and h keys.
    /// </summary>
    public readonly RevMobCfg revmob;
    /// <summary>
    /// banner-reload-frequency is read with getUInt, the keyword list and search query with
    /// optString, the ids with getInt.
    /// </summary>
    public readonly SmaatoCfg smaato;
    /// <summary>
    /// banners is a list of sub-configs, each turned into an (id, size enum) tuple and collected
    /// into an ImmutableArray.
    /// </summary>
    public readonly SuperAwesomeCfg superAwesome;
    public readonly SupersonicCfg supersonic;
    /// <summary>None keeps the whitelists stored before.</summary>
    public readonly Option<AnalyticsEventWhitelist> analyticsEventWhitelist;

    /// <summary>
    /// Only stores its arguments with no checks, so the parser is the one place where keys and
    /// types are enforced.
    /// </summary>
    public LORVARELConfig(
      Option<BannerCfg> banner, Option<InterstitialsCfg> interstitials, Option<IncentivizedCfg> incentivized,
      OfferwallsCfg offerwalls, IAPData iapData, AdBuddizCfg adBuddiz, AdmobCfg admob, AmazonCfg amazon,
      AppLovinCfg appLovin, AppNextCfg appNext, FlyMobCfg flyMob, InMobiCfg inMobi, InneractiveCfg inneractive,
      MediaBrixCfg mediabrix, MobFoxCfg mobFox, MoPubCfg moPub, RevMobCfg revmob, SmaatoCfg smaato,
      SuperAwesomeCfg superAwesome, SupersonicCfg supersonic,
      Option<AnalyticsEventWhitelist> analyticsEventWhitelist = default
    ) {
      this.banner = banner;
      this.interstitials = interstitials;
      this.incentivized = incentivized;
      this.offerwalls = offerwalls;
      this.iapData = iapData;
      this.adBuddiz = adBuddiz;
      this.admob = admob;
      this.amazon = amazon;
      this.appLovin = appLovin;
      this.appNext = appNext;
      this.flyMob = flyMob;
      this.inMobi = inMobi;
      this.inneractive = inneractive;
      this.mediabrix = mediabrix;
      this.mobFox = mobFox;
      this.moPub = moPub;
      this.revmob = revmob;
      this.smaato = smaato;
      this.superAwesome = superAwesome;
      this.supersonic = supersonic;
      // Read under analytics-event-whitelist from ga and firebase lists, each parsed by
      // eventsParser and passed on through getOrNull.
      this.analyticsEventWhitelist = analyticsEventWhitelist;
    }

    /// <summary>
    /// Lifts a function from a sub-config to a value into a Parser: configParser reads the node as
    /// an IConfig and flatMapTry then applies create to it. Every section in parser goes through
    /// this, so all field reads happen inside create.
    /// </summary>
    static Config.Parser<A> section<A>(Fn<IConfig, A> create) => Config.configParser.flatMapTry((_, c) => create(c));

    /// <summary>A missing list lets every event through.</summary>
    static readonly Config.Parser<Option<ImmutableHashSet<string>>> eventsParser =
      Config.optParser(Config.immutableListParser(Config.stringParser).map(l => l.ToImmutableHashSet()));

    /// <summary>
    /// Reads a float rectangle from keys x, y, w and h; for example {x: 0, y: 10, w: 320, h: 50}
    /// gives Rect(0, 10, 320, 50).
    /// </summary>
    static readonly Config.Parser<Rect> rectParser =
      section(c => new Rect(c.getFloat("x"), c.getFloat("y"), c.getFloat("w"), c.getFloat("h")));

    /// <summary>
    /// The banner, interstitial and rewarded sections hold their waterfall's keys beside their own;
    /// a format without its section is off. Times are in seconds.
    /// </summary>
    public static readonly Config.Parser<LORVARELConfig> parser = section(cfg => new LORVARELConfig(
      banner: cfg.get("banner", Config.optParser(section(c =>
        new BannerCfg(c.get("type", Config.enumParser<BannerCfg.Type>()), c.as_(AdWaterfallConfig.parser))
      ))),
      interstitials: cfg.get("interstitials", Config.optParser(section(c => new InterstitialsCfg(
        refreshPeriod: c.getInt("refresh-period-seconds"),
        firstInterstitialDelay: c.getInt("first-interstitial-delay-seconds"),
        cooldownBetweenInterstitials: c.getInt("cooldown-between-interstitials-seconds"),
        waterfallConfig: c.as_(AdWaterfallConfig.parser)
      )))),
      incentivized: cfg.get("incentivized", Config.optParser(AdWaterfallConfig.parser.map(w => new IncentivizedCfg(w)))),
      offerwalls: cfg.get("offerwalls", section(c => new OfferwallsCfg(
        c.get("entries", Config.immutableListParser(OfferwallsCfg.OfferwallEntry.parser)), c.getBool("disable-for-no-ads")
      ))),
      iapData: new IAPData(cfg.getSubConfig("iap").getString("no-ads-sku")),
      adBuddiz: cfg.get("adbuddiz", section(c => new AdBuddizCfg(c.getString("publisher-key")))),
      admob: cfg.get("admob", section(c => new AdmobCfg(
        c.getString("interstitial-id"), c.getString("banner-id"),
        c.get("child-directed", Config.optParser(Config.boolParser))
      ))),
      amazon: cfg.get("amazon", section(c => new AmazonCfg(
        c.getString("app-key"), c.get("banner-size", Config.enumParser<AmazonAdSize>())
      ))),
      appLovin: cfg.get("applovin", section(c => new AppLovinCfg(c.getString("sdk-key")))),
      appNext: cfg.get("appnext", section(c => new AppNextCfg(c.getString("interstitial-id"), c.getString("incentivized-id")))),
      flyMob: cfg.get("flymob", section(c => new FlyMobCfg(
        c.getInt("interstitial-zone-id"), c.getBool("coppa"), c.getBool("do-not-track")
      ))),
      inMobi: cfg.get("inmobi", section(c => new InMobiCfg(
        accountId: c.getString("account-id"),
        bannerPlacementId: c.get("banner-placement-id", Config.longParser),
        interstitialPlacementId: c.get("interstitial-placement-id", Config.longParser),
        incentivizedPlacementId: c.get("incentivized-placement-id", Config.longParser),
        bannerRefreshInterval: c.getInt("banner-refresh-interval"),
        topBannerSize: c.getSize("top-banner-size"), bottomBannerSize: c.getSize("bottom-banner-size"),
        ageGroup: c.get("age-group", Config.optParser(Config.enumParser<InMobiCfg.AgeGroup>())),
        gender: c.get("gender", Config.optParser(Config.enumParser<InMobiCfg.Gender>()))
      ))),
      inneractive: cfg.get("inneractive", section(c => new InneractiveCfg(
        bannerAppId: c.getString("banner-app-id"), interstitialAppId: c.getString("interstitial-app-id"),
        bannerRefreshInterval: c.getInt("banner-refresh-interval"),
        age: c.get("age", Config.optParser(Config.intParser)),
        gender: c.get("gender", Config.optParser(Config.enumParser<InneractiveCfg.Gender>())),
        keywords: c.optString("keywords"), isPortrait: c.getBool("portrait"),
        skipMode: c.get("skip-mode", Config.stringParser.map(InneractiveInterstitialSkip.parse))
      ))),
      mediabrix: cfg.get("mediabrix", section(c => new MediaBrixCfg(
        c.getString("app-id"), c.getString("interstitial-id"), c.getString("rewarded-id")
      ))),
      mobFox: cfg.get("mobfox", section(c => new MobFoxCfg(c.getString("property-id"), c.getSize("banner-size")))),
      moPub: cfg.get("mopub", section(c => new MoPubCfg(
        c.getString("banner-ad-id"), c.getString("tablet-banner-ad-id"),
        c.getString("interstitial-ad-id"), c.getString("tablet-interstitial-ad-id")
      ))),
      revmob: cfg.get("revmob", section(c => new RevMobCfg(
        c.getString("app-id"), c.get("top-banner-rect", rectParser), c.get("bottom-banner-rect", rectParser),
        c.getBool("reload-banner-on-hide")
      ))),
      smaato: cfg.get("smaato", section(c => new SmaatoCfg(
        publisherId: c.getInt("publisher-id"), bannerAdSpaceId: c.getInt("banner-ad-space-id"),
        interstitialAdSpaceId: c.getInt("interstitial-ad-space-id"),
        bannerKeywordList: c.optString("banner-keyword-list"), bannerSearchQuery: c.optString("banner-search-query"),
        bannerEnableCoppa: c.getBool("banner-enable-coppa"), bannerReloadFrequency: c.getUInt("banner-reload-frequency"),
        locationUpdate: c.getBool("location-update"), videoAdSpaceId: c.getInt("video-ad-space-id")
      ))),
      superAwesome: cfg.get("superawesome", section(c => new SuperAwesomeCfg(
        new SuperAwesomeHelpers.AdId(c.getInt("interstitial-id")), new SuperAwesomeHelpers.AdId(c.getInt("video-id")),
        c.getList("banners", section(b => F.t(
          new SuperAwesomeHelpers.AdId(b.getInt("id")), b.get("size", Config.enumParser<SuperAwesomeHelpers.BannerSize>())
        ))).ToImmutableArray(),
        c.getBool("parental-gate"), c.get("more-expensive-than-banner", OfferwallMoreExpensiveThanBanner.parser)
      ))),
      supersonic: cfg.get("supersonic", section(c => new SupersonicCfg(
        c.getString("app-key"), c.getString("incentivized-name"), c.getString("video-name")
      ))),
      analyticsEventWhitelist: cfg.get("analytics-event-whitelist", Config.optParser(section(c => new AnalyticsEventWhitelist(
        c.get("ga", eventsParser).getOrNull(), c.get("firebase", eventsParser).getOrNull()
      ))))
    ));

    /// <summary>
    /// Prints only the formats, offerwalls and IAP data; the network settings and the whitelist do
    /// not appear in the text.
    /// </summary>
    public override string ToString() =>
      $"{nameof(LORVARELConfig)}[{banner}, {interstitials}, {incentivized}, {offerwalls}, {iapData}]";
  }

  /// <summary>
  /// Interstitial and banner unit ids for one network plus a child-directed flag that the parser
  /// reads with optParser, so it is None when the key is absent.
  /// </summary>
  public struct AdmobCfg {
    public readonly string interstitialId, bannerId;
    public readonly Option<bool> childDirected;

    public AdmobCfg(string interstitialId, string bannerId, Option<bool> childDirected) {
      this.interstitialId = interstitialId;
      this.bannerId = bannerId;
      this.childDirected = childDirected;
    }

    public override string ToString() {
      return 
        $"{nameof(AdmobCfg)}["
        + $"{nameof(interstitialId)}: {interstitialId}, "
        + $"{nameof(bannerId)}: {bannerId}, "
        + $"{nameof(childDirected)}: {childDirected}"
        + "]";
    }
  }

  /// <summary>
  /// Holds a single app key; the parser above builds no value of this type.
  /// </summary>
  public struct AppodealCfg {
    public readonly string appKey;

    public AppodealCfg(string appKey) { this.appKey = appKey; }

    public override string ToString() => $"{nameof(AppodealCfg)}[{nameof(appKey)}: {appKey}]";
  }

  /// <summary>
  /// Holds the publisher-key string of its config section.
  /// </summary>
  public struct AdBuddizCfg {
    public readonly string publisherKey;

    public AdBuddizCfg(string publisherKey) { this.publisherKey = publisherKey; }

    public override string ToString() { return $"AdBuddiz[publisherKey: {publisherKey}]"; }
  }

  /// <summary>
  /// Holds a flag for showing the EULA at init and a wait limit stored as a Duration.
  /// </summary>
  public struct OGuryCfg {
    public readonly bool eulaAtInit;
    public readonly Duration maxWaitForAdSeconds;

    public OGuryCfg(bool eulaAtInit, Duration maxWaitForAdSeconds) {
      this.eulaAtInit = eulaAtInit;
      this.maxWaitForAdSeconds = maxWaitForAdSeconds;
    }

    public override string ToString() {
      return 
        "OGury[" 
        + $"{nameof(eulaAtInit)}: {eulaAtInit}" 
        + $"{nameof(maxWaitForAdSeconds)}: {maxWaitForAdSeconds}" 
        + "]";
    }
  }

  /// <summary>
  /// The constructor assigns fields in reverse order, which has no effect since each is a separate
  /// readonly field.
  /// </summary>
  public struct UnityAdsCfg {
    public readonly string gameId, zoneId, incZoneId, incRewardKey;

    public UnityAdsCfg(string gameId, string zoneId, string incZoneId, string incRewardKey) {
      this.incRewardKey = incRewardKey;
      this.incZoneId = incZoneId;
      this.zoneId = zoneId;
      this.gameId = gameId;
    }

    public override string ToString() {
      return $"UnityAds[gameId: {gameId}, zoneId: {zoneId}, incZoneId: {incZoneId}, incRewardKey: {incRewardKey}]";
    }
  }

  /// <summary>
  /// Has no ToString override, so it prints as the struct's type name by default.
  /// </summary>
  public struct AppLovinCfg {
    public readonly string sdkKey;
    public AppLovinCfg(string sdkKey) { this.sdkKey = sdkKey; }
  }

  /// <summary>
  /// The zone id is read with getInt, and coppa and do-not-track are both read with getBool.
  /// </summary>
  public struct FlyMobCfg {
    public readonly int interstitialZoneId;
    public readonly bool coppa, doNotTrack;

    public FlyMobCfg(int interstitialZoneId, bool coppa, bool doNotTrack) {
      this.interstitialZoneId = interstitialZoneId;
      this.coppa = coppa;
      this.doNotTrack = doNotTrack;
    }

    /// <summary>
    /// Prints each field by name, with a space left before the closing bracket.
    /// </summary>
    public override string ToString() =>
      $"{nameof(FlyMobCfg)}["
      + $"{nameof(interstitialZoneId)}: {interstitialZoneId}, "
      + $"{nameof(coppa)}: {coppa}, "
      + $"{nameof(doNotTrack)}: {doNotTrack} "
      + "]";
  }
}
