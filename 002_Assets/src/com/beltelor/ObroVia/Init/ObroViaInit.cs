/*
 * Holds the data used when the game starts up. ConfigUrls groups the fetch addresses for each
 * config layer, plus an optional cross-promotion set. DelayedInitSubsystem.a forwards a source
 * reader, a mapper, a name, a log and analytics to the generic subsystem constructor.
 * ImmediateConfigData and ImmediateConfigs are plain carriers: the first pairs a config name with
 * its URLs and version, and the second holds the loaded common and game configs.
 */
using System;
using System.Collections.Immutable;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.unity_serialization;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;

namespace com.beltelor.ObroVia.Init {
  public struct ConfigUrls {
    /// <summary>
    /// The lambda numbers hosts from idx + 1, so index 0 names host 1.
    /// </summary>
    public static readonly ImmutableArray<Url> PRODUCTION_URLS =
      F.iArrayFill(3, idx => new Url($"https://{idx + 1}.config.gamehost.example/configs-v2/configs.json"));

    public readonly LORVARELConfigFetcherUrls
      gameCommon,
      game,
      obroVia;
    public readonly Option<LORVARELConfigFetcherUrls> xpromo;

    public ConfigUrls(
      LORVARELConfigFetcherUrls gameCommon, LORVARELConfigFetcherUrls game, LORVARELConfigFetcherUrls obroVia,
      Option<LORVARELConfigFetcherUrls> xpromo
    ) {
      this.gameCommon = gameCommon;
      this.game = game;
      this.obroVia = obroVia;
      this.xpromo = xpromo;
    }

    /// <summary>
    /// Uses one URL set for all three config layers.
    /// </summary>
    public ConfigUrls(LORVARELConfigFetcherUrls all, Option<LORVARELConfigFetcherUrls> xpromo) :
      this(all, all, all, xpromo) { }
  }

  public static class DelayedInitSubsystem {
    /// <summary>
    /// Only forwards its arguments to the DelayedInitSubsystem&lt;Source, MapResult&gt;
    /// constructor, returning the result through the interface type.
    /// </summary>
    public static IDelayedInitSubsystem<MapResult> a<Source, MapResult>(
      Fn<Option<Source>> readSource, Fn<Source, Option<MapResult>> mapper,
      string name, ILog log, CyteRo analytics
    ) {
      return new DelayedInitSubsystem<Source, MapResult>(readSource, mapper, name, log, analytics);
    }
  }

  public struct ImmediateConfigData {
    public readonly string name;
    public readonly LORVARELConfigFetcherUrls urls;
    public readonly CfgVer cfgVer;

    public ImmediateConfigData(string name, LORVARELConfigFetcherUrls urls, CfgVer cfgVer) {
      this.name = name;
      this.urls = urls;
      this.cfgVer = cfgVer;
    }
  }

  public class ImmediateConfigs<GameCommonCfg, GameCfg> {
    public readonly GameCommonCfg gameCommon;
    public readonly GameCfg game;

    public ImmediateConfigs(GameCommonCfg gameCommon, GameCfg game) {
      this.gameCommon = gameCommon;
      this.game = game;
    }
  }
}
