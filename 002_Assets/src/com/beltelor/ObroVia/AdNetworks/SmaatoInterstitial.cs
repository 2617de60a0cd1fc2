/*
 * Wraps Smaato's Android interstitial and video objects. Each is built through a static a that
 * runs the private constructor on the Android UI thread and gives back a Future, so the Java
 * object is created from the current activity and gets its listener within that one UI-thread
 * call. Both pass the config's banner COPPA, search query and keyword settings, and differ only in
 * ad space id and listener setter.
 */
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>A Smaato interstitial, made on the UI thread.</summary>
  public class SmaatoInterstitial : SmaatoAd {
    public static Future<SmaatoInterstitial> a(SmaatoCfg cfg, SmaatoInterstitialAdListener listener) =>
      AndroidActivity.runOnUI(() => new SmaatoInterstitial(cfg, listener));

    SmaatoInterstitial(SmaatoCfg cfg, SmaatoInterstitialAdListener listener) : base(
      new AndroidJavaObject("com.smaato.soma.interstitial.Interstitial", AndroidActivity.current.java),
      cfg.publisherId, cfg.interstitialAdSpaceId, cfg.bannerEnableCoppa, cfg.bannerSearchQuery, cfg.bannerKeywordList
    ) {
      java.Call("setInterstitialAdListener", listener);
    }

    /// <summary>
    /// Asks the Java object on every read; nothing is cached on the C# side.
    /// </summary>
    public bool isInterstitialReady => java.Call<bool>("isInterstitialReady");
  }

  /// <summary>A Smaato video shown as an interstitial, made on the UI thread.</summary>
  public class SmaatoInterstitialVideo : SmaatoAd {
    public static Future<SmaatoInterstitialVideo> a(SmaatoCfg cfg, SmaatoVASTAdListener listener) =>
      AndroidActivity.runOnUI(() => new SmaatoInterstitialVideo(cfg, listener));

    SmaatoInterstitialVideo(SmaatoCfg cfg, SmaatoVASTAdListener listener) : base(
      new AndroidJavaObject("com.smaato.soma.video.Video", AndroidActivity.current.java),
      cfg.publisherId, cfg.videoAdSpaceId, cfg.bannerEnableCoppa, cfg.bannerSearchQuery, cfg.bannerKeywordList
    ) {
      java.Call("setVastAdListener", listener);
    }
  }
}
