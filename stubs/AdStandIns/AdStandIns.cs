// Shared by the Java ad SDK stand-ins (InMobi, Inneractive, MobFox, AppNext, MediaBrix, Smaato):
// a frame's delay, calls back into a C# listener proxy, and the maker's standard Java ad wrappers
// (a banner: load, setVisibility, destroy; an interstitial: load, isReady, show). A wrapper that
// can fill loads a frame after load(), else fails; a shown interstitial is closed a frame later.
// Every ad stand-in logs (log) when its ads load and show, so a run's output shows each network's ads.
using System;
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

static class AdStandIns {
  public static void later(Action a) => ASync.AfterXFrames(1, a);

  public static void log(string sdk, string what) => Debug.Log($"[{sdk} stand-in] {what}");

  public static void call(object listener, string method, params object[] args) =>
    ((AndroidJavaProxy) listener).Invoke(method, args);

  public static JavaStandIn banner(string className, bool fills, Action loaded, Action failed) {
    var visible = false;
    var b = new JavaStandIn(className);
    b.methods["load"] = a => { later(fills ? () => { log(className, "banner loaded"); loaded(); } : failed); return null; };
    b.methods["setVisibility"] = a => { log(className, (bool) a[0] ? "banner shown" : "banner hidden"); return visible = (bool) a[0]; };
    b.methods["isVisible"] = a => visible;
    b.methods["destroy"] = a => visible = false;
    return b;
  }

  public static JavaStandIn interstitial(
    string className, bool fills, Action loaded, Action failed, Action shown, Action closed
  ) {
    var ready = false;
    var i = new JavaStandIn(className);
    i.methods["load"] = a => {
      later(() => {
        ready = fills;
        if (fills) log(className, "loaded");
        (fills ? loaded : failed)();
      });
      return null;
    };
    i.methods["isReady"] = a => ready;
    i.methods["show"] = a => {
      if (!ready) return null;
      ready = false;
      log(className, "shown");
      shown();
      later(() => { log(className, "closed"); closed(); });
      return null;
    };
    i.methods["destroy"] = a => ready = false;
    return i;
  }
}
