// Stand-in for the AppLovin Unity plug-in: the default plugin sends its events as Unity messages
// (onAppLovinEventReceived) to the listener object named by setAdListener. Loads succeed a frame
// later; a shown interstitial is displayed and hidden; a shown rewarded ad is approved and hidden.
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

public class AppLovin {
  static AppLovin defaultPlugin;
  public static AppLovin getDefaultPlugin() => defaultPlugin ?? (defaultPlugin = new AppLovin());

  string listener, sdkKey;
  bool initialized, interstitialLoaded, incentLoaded;

  public void setAdListener(string gameObjectName) => listener = gameObjectName;
  public void setSdkKey(string key) => sdkKey = key;
  public void initializeSdk() => initialized = !string.IsNullOrEmpty(sdkKey);

  void send(string evt) {
    AdStandIns.log("AppLovin", evt);
    var go = GameObject.Find(listener);
    if (go) go.SendMessage("onAppLovinEventReceived", evt);
  }

  void later(System.Action a) => ASync.AfterXFrames(1, a);

  public void preloadInterstitial() => later(() => {
    interstitialLoaded = initialized;
    send(initialized ? "LOADEDINTER" : "LOADINTERFAILED");
  });

  public bool hasPreloadedInterstitial() => interstitialLoaded;

  public void showInterstitial(string placement = null) {
    if (!interstitialLoaded) return;
    interstitialLoaded = false;
    send("DISPLAYEDINTER");
    later(() => send("HIDDENINTER"));
  }

  public void loadIncentInterstitial() => later(() => {
    incentLoaded = initialized;
    send(initialized ? "LOADEDREWARDED" : "LOADREWARDEDFAILED");
  });

  public bool isIncentInterstitialReady() => incentLoaded;

  public void showIncentInterstitial(string placement = null) {
    if (!incentLoaded) return;
    incentLoaded = false;
    send("DISPLAYEDREWARDED");
    later(() => {
      send("REWARDAPPROVED");
      send("HIDDENREWARDED");
    });
  }
}
