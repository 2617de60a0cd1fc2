// Stand-in for the FlyMob Unity SDK: the FlyMob settings, FlyMobInterstitial, the listener and
// bridge interfaces of the SDK's bridges, and the Java class the rewarded video's Android bridge
// drives (com.flymob.sdk.common.ads.unity.FlyMobRewardedVideoUnityBridge). An ad of a zone id above
// 0 loads a frame later, else fails; a shown interstitial is closed a frame later, a shown rewarded
// video starts, completes and is closed a frame later.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

public static class FlyMob {
  public const string VERSION = "stand-in";
  static bool dnt, coppa, testing, debugMode;

  public static void SetDnt(bool value) => dnt = value;
  public static void SetCoppa(bool value) => coppa = value;
  public static void SetTesting(bool value) => testing = value;
  public static void SetDebugMode(bool value) => debugMode = value;
  public static bool IsDnt() => dnt;
  public static bool IsCoppa() => coppa;
  public static bool IsTesting() => testing;
  public static bool IsDebugMode() => debugMode;

  static void later(Action a) => ASync.AfterXFrames(1, a);

  [ModuleInitializer]
  internal static void register() {
    const string name = "com.flymob.sdk.common.ads.unity.FlyMobRewardedVideoUnityBridge";
    AndroidJava.register(new JavaStandIn(name) {
      construct = args => {
        var zoneId = (int) args[1];
        var listeners = new Dictionary<string, AndroidJavaRunnable>();
        var loaded = false;
        void run(string l) {
          AdStandIns.log("FlyMob", $"rewarded video {zoneId} {l}");
          if (listeners.TryGetValue(l, out var r)) r();
        }
        var o = new JavaStandIn(name);
        foreach (var l in new[] { "Loaded", "Failed", "Shown", "Closed", "Started", "Completed", "Expired" }) {
          var key = l;
          o.methods[$"set{key}Listener"] = a => listeners[key] = (AndroidJavaRunnable) a[0];
        }
        o.methods["load"] = a => { later(() => { loaded = zoneId > 0; run(loaded ? "Loaded" : "Failed"); }); return null; };
        o.methods["isLoaded"] = a => loaded;
        o.methods["show"] = a => {
          if (!loaded) return null;
          loaded = false;
          run("Shown");
          run("Started");
          later(() => { run("Completed"); run("Closed"); });
          return null;
        };
        o.methods["onDestroy"] = a => { loaded = false; return null; };
        return o;
      }
    });
  }
}

public interface IFlyMobInterstitialListener {
  void FlyMobInterstitialLoaded();
  void FlyMobInterstitialFailed();
  void FlyMobInterstitialShown();
  void FlyMobInterstitialClicked();
  void FlyMobInterstitialClosed();
  void FlyMobInterstitialExpired();
}

public interface IFlyMobRewardedVideoListener {
  void FlyMobRewardedVideoLoaded();
  void FlyMobRewardedVideoFailed();
  void FlyMobRewardedVideoShown();
  void FlyMobRewardedVideoClosed();
  void FlyMobRewardedVideoStarted();
  void FlyMobRewardedVideoCompleted();
  void FlyMobRewardedVideoExpired();
}

public interface IFlybMobRewardedVideoBridge {
  void Load();
  void Show();
  bool IsLoaded();
  void OnDestroy();
}

public interface IFlyMobRewardedVideoBridgeListener {
  void Loaded();
  void Failed();
  void Shown();
  void Closed();
  void Started();
  void Completed();
  void Expired();
}

public interface IFlyMobInterstitialBridgeListener {
  void Loaded();
  void Failed();
  void Shown();
  void Clicked();
  void Closed();
  void Expired();
}

public abstract class FlyMobInterstitialBaseBridge {
  protected int zoneId;
  readonly IFlyMobInterstitialBridgeListener listener;

  protected FlyMobInterstitialBaseBridge(int zoneId, IFlyMobInterstitialBridgeListener listener) {
    this.zoneId = zoneId;
    this.listener = listener;
  }

  public abstract void Load();
  public abstract void Show();
  public abstract bool IsLoaded();
  public abstract void OnDestroy();

  protected void notifyLoaded() => listener?.Loaded();
  protected void notifyFailed() => listener?.Failed();
  protected void notifyShown() => listener?.Shown();
  protected void notifyClicked() => listener?.Clicked();
  protected void notifyClosed() => listener?.Closed();
  protected void notifyExpired() => listener?.Expired();
}

// The iOS side's message receiver for rewarded videos; no iOS build runs here, so it never hears a call.
public class FlyMobRewardedVideoIosBridgeListener : MonoBehaviour {
  public static FlyMobRewardedVideoIosBridgeListener instance;
  public FlyMobRewardedVideoIosBridge Bridge { get; set; }

  public static void Configure() {
    if (instance == null) instance = new GameObject("FlyMobRewardedVideoIosBridgeListener").AddComponent<FlyMobRewardedVideoIosBridgeListener>();
  }
}

public class FlyMobInterstitial {
  readonly int zoneId;
  readonly HashSet<IFlyMobInterstitialListener> listeners = new HashSet<IFlyMobInterstitialListener>();
  bool loaded, destroyed;

  public FlyMobInterstitial(int zoneId) { this.zoneId = zoneId; }

  public void AddListener(IFlyMobInterstitialListener listener) => listeners.Add(listener);

  void each(Action<IFlyMobInterstitialListener> a) { foreach (var l in new List<IFlyMobInterstitialListener>(listeners)) a(l); }

  public void Load() => ASync.AfterXFrames(1, () => {
    if (destroyed) return;
    loaded = zoneId > 0;
    AdStandIns.log("FlyMob", $"interstitial {zoneId} {(loaded ? "loaded" : "failed")}");
    if (loaded) each(l => l.FlyMobInterstitialLoaded()); else each(l => l.FlyMobInterstitialFailed());
  });

  public bool IsLoaded() => loaded;

  public void Show() {
    if (!loaded) return;
    loaded = false;
    AdStandIns.log("FlyMob", $"interstitial {zoneId} shown");
    each(l => l.FlyMobInterstitialShown());
    ASync.AfterXFrames(1, () => {
      AdStandIns.log("FlyMob", $"interstitial {zoneId} closed");
      each(l => l.FlyMobInterstitialClosed());
    });
  }

  public void OnDestroy() { destroyed = true; loaded = false; }
}
