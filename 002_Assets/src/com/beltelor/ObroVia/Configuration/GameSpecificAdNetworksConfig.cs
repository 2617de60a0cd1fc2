/*
 * Immutable configuration records for ad networks, ad placements, offerwalls, store links and the
 * no-ads purchase. Nearly every type stores readonly fields set once by its constructor and has a
 * ToString that renders bracketed name and value pairs for logging. Several structs add value
 * equality and hashing so they can be compared or used as keys. Offerwall entries are built from
 * config by a parser, and the offerwall record picks a network at random by weight. IAPData asks
 * the billing layer whether the no-ads item was bought, and answers false without asking on
 * platforms other than Android and iOS.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using JetBrains.Annotations;
using UnityEngine;
using Size = com.beltelor.LORVARELLib.Data.Size;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>
  /// Chartboost app credentials plus the offerwall-versus-banner setting, with hand-written value
  /// equality over all three fields.
  /// </summary>
  [PublicAPI]
  public struct ChartboostCfg {
    public readonly string appId;
    public readonly string appSignature;
    public readonly OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner;

    public ChartboostCfg(string appId, string appSignature, OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner) {
      this.appId = appId;
      this.appSignature = appSignature;
      this.moreExpensiveThanBanner = moreExpensiveThanBanner;
    }

    /// <summary>
    /// string.Equals treats two nulls as equal, so two default instances compare equal; the enum
    /// field is compared with ==.
    /// </summary>
    public bool Equals(ChartboostCfg other) {
      return string.Equals(appId, other.appId) && string.Equals(appSignature, other.appSignature) && moreExpensiveThanBanner == other.moreExpensiveThanBanner;
    }

    /// <summary>
    /// A null or any non-ChartboostCfg object yields false; a boxed ChartboostCfg is unboxed and
    /// handed to the typed Equals.
    /// </summary>
    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is ChartboostCfg && Equals((ChartboostCfg)obj);
    }

    public override int GetHashCode() {
      unchecked {
        // Field hashes are folded with multiplier 397 and a null string counts as 0; unchecked
        // lets the multiply wrap instead of throwing. Example: appId hash 1 and null appSignature
        // give 1*397 ^ 0 = 397, then 397*397 = 157609 is xored with the enum's hash.
        int hashCode = (appId != null ? appId.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (appSignature != null ? appSignature.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ moreExpensiveThanBanner.GetHashCode();
        return hashCode;
      }
    }

    public override string ToString() => $"{nameof(ChartboostCfg)}[" + $"{nameof(appId)}: {appId}, " + $"{nameof(appSignature)}: {appSignature}, " + $"{nameof(moreExpensiveThanBanner)}: {moreExpensiveThanBanner} " + "]";
  }
  
  /// <summary>
  /// RevMob app id plus the Unity screen rectangles for the top and bottom banner and whether the
  /// banner reloads after it is hidden.
  /// </summary>
  public struct RevMobCfg {
    public readonly string appId;
    public readonly Rect topBannerRect;
    public readonly Rect bottomBannerRect;
    public readonly bool reloadBannerOnHide;

    public RevMobCfg(string appId, Rect topBannerRect, Rect bottomBannerRect, bool reloadBannerOnHide) {
      this.appId = appId;
      this.topBannerRect = topBannerRect;
      this.bottomBannerRect = bottomBannerRect;
      this.reloadBannerOnHide = reloadBannerOnHide;
    }

    public override string ToString() => $"{nameof(RevMobCfg)}[" + $"{nameof(appId)}: {appId}, " + $"{nameof(topBannerRect)}: {topBannerRect}, " + $"{nameof(bottomBannerRect)}: {bottomBannerRect}" + $"{nameof(reloadBannerOnHide)}: {reloadBannerOnHide}" + $"]";
  }

  /// <summary>
  /// Vungle needs only the app id.
  /// </summary>
  [PublicAPI]
  public struct VungleCfg {
    public readonly string appId;

    public VungleCfg(string appId) {
      this.appId = appId;
    }

    public override string ToString() {
      return $"Vungle[appId: {appId}]";
    }
  }

  /// <summary>
  /// AdColony app id plus separate zone ids for interstitial and incentivized ads.
  /// </summary>
  [PublicAPI]
  public struct AdColonyCfg {
    public readonly string appId;
    public readonly string interstitialZoneId;
    public readonly string incentivizedZoneId;

    public AdColonyCfg(string appId, string interstitialZoneId, string incentivizedZoneId) {
      this.appId = appId;
      this.interstitialZoneId = interstitialZoneId;
      this.incentivizedZoneId = incentivizedZoneId;
    }

    public override string ToString() {
      return $"AdColony[appId: {appId}, interstitialZoneId: {interstitialZoneId}, incentivizedZoneId: {incentivizedZoneId}]";
    }
  }

  /// <summary>
  /// InMobi account, one placement id per ad kind, banner refresh interval and sizes, and optional
  /// targeting; an empty Option means the value was not supplied.
  /// </summary>
  [PublicAPI]
  public struct InMobiCfg {
    public readonly string accountId;
    public readonly Size topBannerSize;
    public readonly Size bottomBannerSize;
    public readonly long bannerPlacementId;
    public readonly int bannerRefreshInterval;
    public readonly long interstitialPlacementId;
    public readonly long incentivizedPlacementId;
    public readonly Option<AgeGroup> ageGroup;
    public readonly Option<Gender> gender;

    public InMobiCfg(string accountId, long bannerPlacementId, long interstitialPlacementId, long incentivizedPlacementId, int bannerRefreshInterval, Size topBannerSize, Size bottomBannerSize, Option<AgeGroup> ageGroup, Option<Gender> gender) {
      this.accountId = accountId;
      this.bannerPlacementId = bannerPlacementId;
      this.interstitialPlacementId = interstitialPlacementId;
      this.incentivizedPlacementId = incentivizedPlacementId;
      this.bannerRefreshInterval = bannerRefreshInterval;
      this.topBannerSize = topBannerSize;
      this.bottomBannerSize = bottomBannerSize;
      this.ageGroup = ageGroup;
      this.gender = gender;
    }

    public override string ToString() => $"{nameof(InMobiCfg)}[" + $"{nameof(accountId)}: {accountId}, " + $"{nameof(topBannerSize)}: {topBannerSize}, " + $"{nameof(bottomBannerSize)}: {bottomBannerSize}, " + $"{nameof(bannerPlacementId)}: {bannerPlacementId}, " + $"{nameof(bannerRefreshInterval)}: {bannerRefreshInterval}, " + $"{nameof(interstitialPlacementId)}: {interstitialPlacementId}" + $"{nameof(incentivizedPlacementId)}: {incentivizedPlacementId}" + $"{nameof(ageGroup)}: {ageGroup}" + $"{nameof(gender)}: {gender}" + $"]";

    public enum AgeGroup {
      BELOW_18,
      BETWEEN_18_AND_20,
      BETWEEN_21_AND_24,
      BETWEEN_25_AND_34,
      BETWEEN_35_AND_54,
      ABOVE_55,
    }

    /// <summary>
    /// Declared FEMALE then MALE, the reverse of InneractiveCfg.Gender, so the two enums are
    /// distinct types whose numeric values differ; do not cast one to the other.
    /// </summary>
    public enum Gender {
      FEMALE,
      MALE,
    }
  }

  /// <summary>
  /// Amazon app key and the banner size to request.
  /// </summary>
  [PublicAPI]
	public struct AmazonCfg {
		public readonly string appKey;
    public readonly AmazonAdSize bannerSize;

    public AmazonCfg(string appKey, AmazonAdSize bannerSize) {
      this.appKey = appKey;
      this.bannerSize = bannerSize;
    }

    public override string ToString() => $"{nameof(AmazonCfg)}[" + $"{nameof(appKey)}: {appKey}" + $"{nameof(bannerSize)}: {bannerSize}" + $"]";
  }

  /// <summary>
  /// MediaBrix app id with separate placement ids for interstitial and rewarded ads.
  /// </summary>
  [PublicAPI]
  public struct MediaBrixCfg {
    public readonly string appId;
    public readonly string interstitialId;
    public readonly string rewardedId;

    public MediaBrixCfg(string appId, string interstitialId, string rewardedId) {
      this.appId = appId;
      this.interstitialId = interstitialId;
      this.rewardedId = rewardedId;
    }

    public override string ToString() => $"{nameof(MediaBrixCfg)}[" + $"{nameof(appId)}: {appId}, " + $"{nameof(interstitialId)}: {interstitialId}, " + $"{nameof(rewardedId)}: {rewardedId}" + $"]";
  }

  /// <summary>
  /// Inneractive uses separate app ids for banners and interstitials; age, gender and keywords are
  /// optional targeting, and isPortrait and skipMode shape interstitial display.
  /// </summary>
  [PublicAPI]
  public struct InneractiveCfg {
    public readonly string bannerAppId;
    public readonly string interstitialAppId;
    public readonly int bannerRefreshInterval;
    public readonly Option<int> age;
    public readonly Option<Gender> gender;
    public readonly Option<string> keywords;
    public readonly bool isPortrait;
    public readonly InneractiveInterstitialSkip.Mode skipMode;

    public InneractiveCfg(string bannerAppId, string interstitialAppId, int bannerRefreshInterval, Option<int> age, Option<Gender> gender, Option<string> keywords, bool isPortrait, InneractiveInterstitialSkip.Mode skipMode) {
      this.bannerAppId = bannerAppId;
      this.interstitialAppId = interstitialAppId;
      this.bannerRefreshInterval = bannerRefreshInterval;
      this.age = age;
      this.gender = gender;
      this.keywords = keywords;
      this.isPortrait = isPortrait;
      this.skipMode = skipMode;
    }

    public override string ToString() => $"{nameof(InneractiveCfg)}[" + $"{nameof(bannerAppId)}: {bannerAppId}, " + $"{nameof(interstitialAppId)}: {interstitialAppId}, " + $"{nameof(bannerRefreshInterval)}: {bannerRefreshInterval}, " + $"{nameof(age)}: {age}, " + $"{nameof(gender)}: {gender}, " + $"{nameof(keywords)}: {keywords}, " + $"{nameof(isPortrait)}: {isPortrait}" + $"{nameof(skipMode)}: {skipMode}" + $"]";

    /// <summary>
    /// Declared MALE then FEMALE, so MALE is 0 here while FEMALE is 0 in InMobiCfg.Gender.
    /// </summary>
    public enum Gender {
      MALE,
      FEMALE,
    }
  }

  /// <summary>
  /// MoPub ad unit ids, with separate phone and tablet ids for both banner and interstitial.
  /// </summary>
  public struct MoPubCfg {
    public readonly string bannerAdId;
    public readonly string tabletBannerAdId;
    public readonly string interstitialAdId;
    public readonly string tabletInterstitialAdId;

    public MoPubCfg(string bannerAdId, string tabletBannerAdId, string interstitialAdId, string tabletInterstitialAdId) {
      this.bannerAdId = bannerAdId;
      this.tabletBannerAdId = tabletBannerAdId;
      this.interstitialAdId = interstitialAdId;
      this.tabletInterstitialAdId = tabletInterstitialAdId;
    }

    public override string ToString() {
      return $"MoPub[bannerAdId: {bannerAdId}, tabletBannerAdId: {tabletBannerAdId}, interstitialAdId: {interstitialAdId}, tabletInterstitialAdId: {tabletInterstitialAdId}]";
    }
  }

  /// <summary>
  /// A class, unlike most siblings, so a field of this type can be null and copies share one
  /// instance.
  /// </summary>
  [PublicAPI]
  public class AppNextCfg {
    public readonly string interstitialId;
    public readonly string incentivizedId;

    public AppNextCfg(string interstitialId, string incentivizedId) {
      this.interstitialId = interstitialId;
      this.incentivizedId = incentivizedId;
    }

    public override string ToString() => $"{nameof(AppNextCfg)}[" + $"{nameof(interstitialId)}: {interstitialId}, " + $"{nameof(incentivizedId)}: {incentivizedId}" + "]";
  }

  /// <summary>
  /// Implements IEquatable and the == and != operators, so comparisons through them go straight to
  /// the typed Equals without boxing.
  /// </summary>
  [PublicAPI]
  public struct MobFoxCfg : IEquatable<MobFoxCfg> {
    public readonly string propertyId;
    public readonly Size bannerSize;

    public bool Equals(MobFoxCfg other) {
      // Equal when propertyId matches, nulls included, and Size reports equal.
      return string.Equals(propertyId, other.propertyId) && bannerSize.Equals(other.bannerSize);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is MobFoxCfg && Equals((MobFoxCfg)obj);
    }

    public override int GetHashCode() {
      unchecked {
        // Same 397 multiply-and-xor scheme as the other hashes, with a null propertyId counted as
        // 0.
        return ((propertyId != null ? propertyId.GetHashCode() : 0) * 397) ^ bannerSize.GetHashCode();
      }
    }

    /// <summary>
    /// Both operators delegate to Equals, so == and Equals never disagree.
    /// </summary>
    public static bool operator ==(MobFoxCfg left, MobFoxCfg right) {
      return left.Equals(right);
    }

    public static bool operator !=(MobFoxCfg left, MobFoxCfg right) {
      return !left.Equals(right);
    }

    public MobFoxCfg(string propertyId, Size bannerSize) {
      this.propertyId = propertyId;
      this.bannerSize = bannerSize;
    }

    public override string ToString() => $"{nameof(MobFoxCfg)}[" + $"{nameof(propertyId)}: {propertyId}, " + $"{nameof(bannerSize)}: {bannerSize}" + $"]";
  }

  /// <summary>
  /// Supersonic app key plus the names used for the incentivized and video placements.
  /// </summary>
  [PublicAPI]
  public struct SupersonicCfg {
    public readonly string appKey;
    public readonly string incentivizedName;
    public readonly string videoName;

    public SupersonicCfg(string appKey, string incentivizedName, string videoName) {
      this.appKey = appKey;
      this.incentivizedName = incentivizedName;
      this.videoName = videoName;
    }

    public override string ToString() {
      return $"SupersonicCfg[appKey: {appKey}, incentivizedName: {incentivizedName}, videoName: {videoName}]";
    }
  }

  /// <summary>
  /// A class holding Smaato ids and banner options; bannerReloadFrequency is a uint, so it cannot
  /// be negative.
  /// </summary>
  [PublicAPI]
  public class SmaatoCfg {
    public readonly int publisherId;
    public readonly int bannerAdSpaceId;
    public readonly int interstitialAdSpaceId;
    public readonly int videoAdSpaceId;
    public readonly Option<string> bannerKeywordList;
    public readonly Option<string> bannerSearchQuery;
    public readonly bool bannerEnableCoppa;
    public readonly uint bannerReloadFrequency;
    public readonly bool locationUpdate;

    /// <summary>
    /// Parameter order differs from field order: videoAdSpaceId is the last argument, after
    /// locationUpdate, so positional callers must pass it there.
    /// </summary>
    public SmaatoCfg(int publisherId, int bannerAdSpaceId, int interstitialAdSpaceId, Option<string> bannerKeywordList, Option<string> bannerSearchQuery, bool bannerEnableCoppa, uint bannerReloadFrequency, bool locationUpdate, int videoAdSpaceId) {
      this.publisherId = publisherId;
      this.bannerAdSpaceId = bannerAdSpaceId;
      this.interstitialAdSpaceId = interstitialAdSpaceId;
      this.bannerKeywordList = bannerKeywordList;
      this.bannerSearchQuery = bannerSearchQuery;
      this.bannerEnableCoppa = bannerEnableCoppa;
      this.bannerReloadFrequency = bannerReloadFrequency;
      this.locationUpdate = locationUpdate;
      this.videoAdSpaceId = videoAdSpaceId;
    }

    public override string ToString() {
      return $"Smaato[" +
             $"publisherId: {publisherId}, " +
             $"bannerAdSpaceId: {bannerAdSpaceId}, " +
             $"interstitialAdSpaceId: {interstitialAdSpaceId}, " +
             $"bannerKeywordList: {bannerKeywordList}, " +
             $"bannerSearchQuery: {bannerSearchQuery}, " +
             $"bannerEnableCoppa: {bannerEnableCoppa}, " +
             $"bannerReloadFrequency: {bannerReloadFrequency}, " +
             $"locationUpdate: {locationUpdate}, " +
             $"videoAdSpaceId: {videoAdSpaceId}]";
    }
  }

  /// <summary>
  /// Networks to initialise regardless of other settings; the HashSet is stored by reference, so
  /// later changes the caller makes to it are seen here.
  /// </summary>
  [PublicAPI]
  public struct ForceInitAdNetworks {
    public readonly HashSet<AdNetwork> networks;

    public ForceInitAdNetworks(HashSet<AdNetwork> networks) {
      this.networks = networks;
    }

    public override string ToString() => $"{nameof(ForceInitAdNetworks)}[" + $"{nameof(networks)}: {networks.asString()}" + "]";
  }

  [PublicAPI]
  public struct InterstitialsCfg {
    /// Refresh time in milliseconds.
    public readonly int refreshPeriod;
    /// Time in milliseconds before first interstitial is shown.
    public readonly int firstInterstitialDelay;
    // Cooldown after closing the interstitial in milliseconds.
    // Cooldown starts counting after interstitial is closed
    // and it will end after at least cooldownBetweenInterstitials amount
    // of time passes.
    public readonly int cooldownBetweenInterstitials;
    /// <summary>
    /// Waterfall settings for interstitials; the timing fields above are all in milliseconds, so
    /// 30000 for cooldownBetweenInterstitials means at least 30 seconds after a close.
    /// </summary>
    public readonly AdWaterfallConfig waterfallConfig;

    public InterstitialsCfg(int refreshPeriod, int firstInterstitialDelay, int cooldownBetweenInterstitials, AdWaterfallConfig waterfallConfig) {
      this.refreshPeriod = refreshPeriod;
      this.firstInterstitialDelay = firstInterstitialDelay;
      this.cooldownBetweenInterstitials = cooldownBetweenInterstitials;
      this.waterfallConfig = waterfallConfig;
    }

    public override string ToString() {
      return $"Interstitials[" +
             $"{nameof(refreshPeriod)}: {refreshPeriod}, " +
             $"{nameof(cooldownBetweenInterstitials)}: {cooldownBetweenInterstitials}, " +
             $"{nameof(firstInterstitialDelay)}: {firstInterstitialDelay}, " +
             $"{nameof(waterfallConfig)}: {waterfallConfig}" +
             $"]";
    }
  }

  /// <summary>
  /// Weighted list of offerwall networks plus a flag named for turning offerwalls off for no-ads
  /// users.
  /// </summary>
  [PublicAPI]
  public struct OfferwallsCfg {
    public readonly ImmutableList<OfferwallEntry> entries;
    public readonly bool disableForNoAds;

    /// <summary>
    /// Offerwall network is picked randomly by using network weights.
    /// </summary>
    [CanBeNull]
    public Option<AdNetwork> randomType {
      // Each read calls randomElementByWeight again, so two reads can return different networks;
      // store the result once if the same network is needed twice. map keeps only the chosen
      // entry's network, and an empty Option passes through unchanged.
      get {
        var entryOpt = entries.randomElementByWeight(a => a.weight);
        return entryOpt.map(a => a.type);
      }
    }

    public OfferwallsCfg(ImmutableList<OfferwallEntry> entries, bool disableForNoAds) {
      this.entries = entries;
      this.disableForNoAds = disableForNoAds;
    }

    public override string ToString() => $"{nameof(OfferwallsCfg)}[" + $"{nameof(entries)}: {entries.asString()}, " + $"{nameof(disableForNoAds)}: {disableForNoAds}" + "]";

    [PublicAPI]
    public struct OfferwallEntry : IEquatable<OfferwallEntry> {
      public readonly AdNetwork type;
      public readonly float weight;

      public OfferwallEntry(AdNetwork type, float weight) {
        this.type = type;
        this.weight = weight;
      }

      public bool Equals(OfferwallEntry other) {
        // Weights are compared with float.Equals, which is exact and also treats NaN as equal to
        // NaN.
        return type == other.type && weight.Equals(other.weight);
      }

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is OfferwallEntry && Equals((OfferwallEntry)obj);
      }

      public override int GetHashCode() {
        unchecked {
          // The network's numeric value, cast to ushort and multiplied by 397, is xored with the
          // weight's hash.
          return ((ushort)type * 397) ^ weight.GetHashCode();
        }
      }

      public static bool operator ==(OfferwallEntry left, OfferwallEntry right) {
        return left.Equals(right);
      }

      public static bool operator !=(OfferwallEntry left, OfferwallEntry right) {
        return !left.Equals(right);
      }

      public override string ToString() => $"{nameof(OfferwallEntry)}[{type}, {nameof(weight)}: {weight}]";

      /// <summary>
      /// Builds an entry from a config object whose key name is read as a network through
      /// AdNetwork_.cfgParser and whose key weight is read as a float.
      /// </summary>
      public static readonly Config.Parser<OfferwallEntry> parser = Config.configParser.flatMapTry((path, scfg) =>
        new OfferwallEntry(
            type: scfg.get("name", AdNetwork_.cfgParser), 
            weight: scfg.getFloat("weight")
        )
      );
    }

  }

  /// <summary>
  /// Incentivized ads are set up only through their waterfall.
  /// </summary>
  [PublicAPI]
  public struct IncentivizedCfg {
    public readonly AdWaterfallConfig waterfallConfig;

    public IncentivizedCfg(AdWaterfallConfig waterfallConfig) {
      this.waterfallConfig = waterfallConfig;
    }

    public override string ToString() => $"{nameof(IncentivizedCfg)}[" + $"{nameof(waterfallConfig)}: {waterfallConfig}" + "]";
  }

  /// <summary>
  /// SuperAwesome interstitial and video ids, the banners as (id, size) pairs so that several sizes
  /// can be listed, the parental gate flag and the offerwall-versus-banner setting.
  /// </summary>
  [PublicAPI]
  public struct SuperAwesomeCfg {
    public readonly SuperAwesomeHelpers.AdId interstitialId;
    public readonly SuperAwesomeHelpers.AdId videoId;
    public readonly ImmutableArray<Tpl<SuperAwesomeHelpers.AdId, SuperAwesomeHelpers.BannerSize>> banners;
    public readonly bool isParentalGateEnabled;
    public readonly OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner;

    public SuperAwesomeCfg(SuperAwesomeHelpers.AdId interstitialId, SuperAwesomeHelpers.AdId videoId, ImmutableArray<Tpl<SuperAwesomeHelpers.AdId, SuperAwesomeHelpers.BannerSize>> banners, bool isParentalGateEnabled, OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner) {
      this.interstitialId = interstitialId;
      this.videoId = videoId;
      this.isParentalGateEnabled = isParentalGateEnabled;
      this.moreExpensiveThanBanner = moreExpensiveThanBanner;
      this.banners = banners;
    }

    public override string ToString() => $"{nameof(SuperAwesomeCfg)}[" + $"{nameof(interstitialId)}: {interstitialId}, " + $"{nameof(videoId)}: {videoId}, " + $"{nameof(banners)}: {banners.mkStringEnum(", ", "[", "]")}, " + $"{nameof(isParentalGateEnabled)}: {isParentalGateEnabled}" + "]";
  }
  
  /// <summary>
  /// InLocoMedia app id and app secret.
  /// </summary>
  [PublicAPI]
  public struct InLocoMediaCfg {
    public readonly string appId;
    public readonly string appSecret;

    public InLocoMediaCfg(string appId, string appSecret) {
      this.appId = appId;
      this.appSecret = appSecret;
    }

    public override string ToString() {
      return $"InLocoMediaCfg[" +
             $"appId: {appId}, " +
             $"appSecret: {appSecret}]";
    }
  }

  /// <summary>
  /// A banner placement: whether it sits at the top or bottom, and the waterfall that fills it.
  /// </summary>
  [PublicAPI]
  public struct BannerCfg {
    public readonly Type type;
    public readonly AdWaterfallConfig waterfallConfig;

    public BannerCfg(Type type, AdWaterfallConfig waterfallConfig) {
      this.type = type;
      this.waterfallConfig = waterfallConfig;
    }

    public override string ToString() => $"{nameof(BannerCfg)}[" + $"{nameof(type)}: {type}, " + $"{nameof(waterfallConfig)}: {waterfallConfig}" + "]";

    public enum Type { Top, Bottom }
  }

  /// <summary>
  /// Wraps a config of named links; the six public fields are captured once at construction, while
  /// get and the indexer query links on every call.
  /// </summary>
  [PublicAPI]
  public class LinksCfg {
    private readonly IConfig links;
    
    public readonly string googlePlus;
    public readonly string twitter;
    public readonly string facebook;
    public readonly string moreGames;
    public readonly string rate;
    public readonly string web;
    
    /// <summary>
    /// links is assigned first because get reads it; googlePlus comes from the key g+, and each
    /// named field goes through getString.
    /// </summary>
    public LinksCfg(IConfig links) {
      this.links = links;
      googlePlus = get("g+");
      twitter    = get("twitter");
      facebook   = get("facebook");
      moreGames  = get("more-games");
      rate       = get("rate");
      web        = get("web");
    }

    /// <summary>
    /// Reads a required string; use the indexer when the key may be missing.
    /// </summary>
    public string get(string key) => links.getString(key);

    /// <summary>
    /// Optional lookup through optString, returning an Option rather than a plain string.
    /// </summary>
    public Option<string> this[string key] => links.optString(key);

    public override string ToString() {
      return $"Links({links})";
    }
  }

  /// <summary>
  /// Holds the store SKU of the no-ads purchase and answers whether it was bought.
  /// </summary>
  [PublicAPI]
  public class IAPData {
    public readonly string noAdsSku;

    public IAPData(string noAdsSku) {
      this.noAdsSku = noAdsSku;
    }

    /// <summary>
    /// On Android and iOS this waits for billingSupported: an empty result folds to false,
    /// otherwise it reads everBeenPurchased on the purchase record for noAdsSku. On any other
    /// platform it returns an already completed future holding false.
    /// </summary>
    public Future<bool> noAdsPurchasedF(ITLPIAB iab) =>
      supportedPlatform
        ? iab.billingSupported.map(supportedOpt => supportedOpt.fold(false, sIab => sIab.getPurchase(noAdsSku).everBeenPurchased.value))
        : Future.successful(false);

    /// <summary>
    /// Reactive form: on supported platforms it returns the billing layer's purchaseState for
    /// noAdsSku, elsewhere a fixed RxRef holding false; it reads purchaseState, not the
    /// everBeenPurchased flag used by noAdsPurchasedF.
    /// </summary>
    public IRxVal<bool> noAdsPurchased(ITLPIAB iab) { return supportedPlatform ? iab.purchaseState(noAdsSku) : RxRef.a(false); }

    /// <summary>
    /// Evaluated on every access from AppUtils.targetPlatform; only Android and iOS count as
    /// supported.
    /// </summary>
    public bool supportedPlatform =>
      AppUtils.targetPlatform == AppTargetPlatform.Android ||
      AppUtils.targetPlatform == AppTargetPlatform.Ios;

    public override string ToString() => $"{nameof(IAPData)}[" + $"{nameof(noAdsSku)}: {noAdsSku}" + "]";
  }
}
