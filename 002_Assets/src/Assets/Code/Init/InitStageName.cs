/*
 * Names the stages of game startup, from fetching configs through ads, screens and purchases to a
 * final GC stage.
 */
namespace Assets.Code.Init {
  public enum InitStageName {
    StartFetchConfigs,
    WaitingForConfigs,
    ParsingGameConfig,
    InitObroVia,
    MiscInit,
    ModelsInit,
    BatchInit,
    LORVARELAdsInit,
    MainInitAds,
    MainInitScreens,
    MainInitPurchases,
    MainInitRest,
    GC
  }
}
