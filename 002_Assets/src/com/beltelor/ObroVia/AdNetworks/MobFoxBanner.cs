/*
 * Wraps a Java banner of class com.beltelor.mobfox.LORVARELBanner as a StandardBanner, constructed
 * from the current activity, the listener, the config's property id and size, and the top flag.
 */
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Android.Ads;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  public class MobFoxBanner : StandardBanner {
    public MobFoxBanner(MobFoxCfg cfg, MobFoxBannerAdListener listener, bool isTopBanner) : 
      base(new AndroidJavaObject(
        "com.beltelor.mobfox.LORVARELBanner",
        new object[] { AndroidActivity.current.java, listener, cfg.propertyId, cfg.bannerSize.width, cfg.bannerSize.height, isTopBanner }
      )) { }
  }
}
