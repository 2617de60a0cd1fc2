// Stand-in for the MediaBrix Android SDK: com.mediabrix.android.api.MediabrixAPI (statics setDebug,
// getInstance; initialize, load, show, onPause, onResume, onDestroy) calling back an
// IAdEventsListener. It reaches no server: initialize reports onStarted a frame later; after that a
// zone loads a frame after load once an app id is set, else is unavailable; a shown zone confirms
// its reward and is closed a frame later.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using static AdStandIns;

static class MediaBrixStandIn {
  const string api = "com.mediabrix.android.api.MediabrixAPI";

  static JavaStandIn instance() {
    object listener = null;
    string appId = null;
    var ready = new HashSet<string>();
    var o = new JavaStandIn(api);
    void on(string method, string zone) {
      log("MediaBrix", $"{method} {zone}");
      call(listener, method, zone);
    }
    o.methods["onPause"] = a => null;
    o.methods["onResume"] = a => null;
    o.methods["onDestroy"] = a => null;
    // initialize(context, baseUrl, appId, listener)
    o.methods["initialize"] = a => {
      appId = (string) a[2];
      listener = a[3];
      later(() => call(listener, "onStarted", "started"));
      return null;
    };
    // load(context, zone, extras)
    o.methods["load"] = a => {
      var zone = (string) a[1];
      later(() => {
        if (listener == null) return;
        if (!string.IsNullOrEmpty(appId) && !string.IsNullOrEmpty(zone)) {
          ready.Add(zone);
          on("onAdReady", zone);
        }
        else on("onAdUnavailable", zone);
      });
      return null;
    };
    // show(context, zone)
    o.methods["show"] = a => {
      var zone = (string) a[1];
      if (!ready.Remove(zone)) return null;
      on("onAdShown", zone);
      later(() => {
        on("onAdRewardConfirmation", zone);
        on("onAdClosed", zone);
      });
      return null;
    };
    return o;
  }

  [ModuleInitializer]
  internal static void register() {
    JavaStandIn shared = null;
    AndroidJava.register(new JavaStandIn(api) { methods = {
      ["setDebug"] = a => null,
      ["getInstance"] = a => shared ??= instance()
    } });
  }
}
