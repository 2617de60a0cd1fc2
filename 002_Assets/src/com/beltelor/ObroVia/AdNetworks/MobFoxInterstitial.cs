/*
 * Holds a MobFox interstitial Java object and runs its construction, load and show on the Android
 * UI thread through AndroidActivity.runOnUI.
 */
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Android.Ads;
using com.beltelor.LORVARELLib.Android.Bindings.java.lang;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  public class MobFoxInterstitial {
    /// <summary>
    /// Assigned only inside the action the constructor queues, so the field stays null until that
    /// action has run on the UI thread.
    /// </summary>
    AndroidJavaObject interstitial;
    
    public MobFoxInterstitial(MobFoxCfg cfg, MobFoxInterstitialAdListener listener) {
      AndroidActivity.runOnUI(() => {
        interstitial = new AndroidJavaObject(
          "com.mobfox.sdk.interstitialads.InterstitialAd",
          new object[] {AndroidActivity.current.java}
        );
        interstitial.Call("setListener", listener);
        interstitial.Call("setInventoryHash", cfg.propertyId);
      });
    }

    public void show() => AndroidActivity.runOnUI(() => interstitial.Call("show"));
    public void load() => AndroidActivity.runOnUI(() => interstitial.Call("load"));
  }
}
