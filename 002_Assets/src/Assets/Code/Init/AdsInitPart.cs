using System;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.ObroVia.AdNetworks;
using UnityEngine.SceneManagement;

namespace Assets.Code.Init {
  /// <summary>
  /// The ads of the game: created when InitGameSettings says, at the start (0) or at the n-th
  /// level load, so the first levels play without them; without an ads config there are none.
  /// </summary>
  public class AdsInitPart {
    readonly Option<Fn<LORVARELAds>> createAds;
    readonly uint initAtNthLevelLoad;
    readonly Promise<LORVARELAds> adsPromise;
    public readonly Future<LORVARELAds> ads;

    public AdsInitPart(Option<Fn<LORVARELAds>> createAds, uint initAtNthLevelLoad) {
      this.createAds = createAds;
      this.initAtNthLevelLoad = initAtNthLevelLoad;
      ads = Future<LORVARELAds>.async(out adsPromise);
    }

    public void init() {
      foreach (var create in createAds) {
        if (initAtNthLevelLoad == 0) {
          adsPromise.complete(create());
          return;
        }
        var levelLoads = 0u;
        SceneManager.sceneLoaded += (scene, mode) => {
          if (++levelLoads == initAtNthLevelLoad) adsPromise.complete(create());
        };
      }
    }
  }
}
