/*
 * Holds two unsigned counts, initLORVARELConfigAtNthLevelLoad and initLORVARELAdsAtNthLevelLoad,
 * parsed from the keys init-config-at-nth-level-load and init-ads-at-nth-level-load.
 */
using com.beltelor.LORVARELLib.Configuration;

namespace Assets.Code.Configuration {
  public struct InitGameSettings {
    public readonly uint initLORVARELConfigAtNthLevelLoad;
    public readonly uint initLORVARELAdsAtNthLevelLoad;

    public InitGameSettings(uint initLorvarelConfigAtNthLevelLoad, uint initLorvarelAdsAtNthLevelLoad) {
      initLORVARELConfigAtNthLevelLoad = initLorvarelConfigAtNthLevelLoad;
      initLORVARELAdsAtNthLevelLoad = initLorvarelAdsAtNthLevelLoad;
    }

    /// <summary>
    /// Both keys are read with getUInt, and the constructor takes them in this same order: config
    /// first, then ads.
    /// </summary>
    public static readonly Config.Parser<InitGameSettings> parser = Config.configParser.flatMapTry((_, cfg) =>
      new InitGameSettings(cfg.getUInt("init-config-at-nth-level-load"), cfg.getUInt("init-ads-at-nth-level-load"))
    );

    public override string ToString() => $"{nameof(InitGameSettings)}[" +
                                         $"{nameof(initLORVARELConfigAtNthLevelLoad)}: {initLORVARELConfigAtNthLevelLoad}, " +
                                         $"{nameof(initLORVARELAdsAtNthLevelLoad)}: {initLORVARELAdsAtNthLevelLoad}" +
                                         "]";
  }
}
