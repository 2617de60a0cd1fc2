// Stand-in for the RevMob Unity plug-in: the session and its banner, fullscreen and rewarded video
// ads. Callbacks go by Unity message to the listener GameObject named at Start: the session starts
// a frame later once an app id is given, an ad is received a frame after it is created, a shown
// fullscreen ad is closed a frame later and a shown rewarded video completes and closes.
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

public interface IRevMobListener {
  void SessionIsStarted();
  void SessionNotStarted(string message);
  void AdDidReceive(string revMobAdType);
  void AdDidFail(string revMobAdType);
  void AdDisplayed(string revMobAdType);
  void UserClickedInTheAd(string revMobAdType);
  void UserClosedTheAd(string revMobAdType);
  void VideoLoaded();
  void VideoNotCompletelyLoaded();
  void VideoStarted();
  void VideoFinished();
  void RewardedVideoLoaded();
  void RewardedVideoNotCompletelyLoaded();
  void RewardedVideoStarted();
  void RewardedVideoFinished();
  void RewardedVideoCompleted();
  void RewardedPreRollDisplayed();
}

public class RevMob {
  public static class ADTYPE {
    public const string BANNER = "Banner", FULLSCREEN = "Fullscreen", VIDEO = "Video", REWARDED_VIDEO = "RewardedVideo";
  }

  readonly string listener;
  bool started;

  RevMob(string listener) { this.listener = listener; }

  internal void send(string method, string arg = null) => ASync.AfterXFrames(1, () => {
    var go = GameObject.Find(listener);
    if (go == null) return;
    AdStandIns.log("RevMob", arg == null ? method : $"{method} {arg}");
    if (arg == null) go.SendMessage(method);
    else go.SendMessage(method, arg);
  });

  /// <summary>
  /// Only the "Android" entry is read here, whatever the platform, unlike RevMob, which takes the
  /// app id for the platform it runs on.
  /// </summary>
  public static RevMob Start(Dictionary<string, string> appIds, string gameObjectName) {
    var revmob = new RevMob(gameObjectName);
    if (appIds.TryGetValue("Android", out var id) && !string.IsNullOrEmpty(id)) {
      revmob.started = true;
      revmob.send("SessionIsStarted");
    }
    else revmob.send("SessionNotStarted", "No app id");
    return revmob;
  }

  /// <summary>
  /// The position and size are ignored in this stub, so no banner is placed or sized, unlike
  /// RevMob, which lays the banner out by them.
  /// </summary>
  public RevMobBanner CreateBanner(int x, int y, int width, int height) {
    send(started ? "AdDidReceive" : "AdDidFail", ADTYPE.BANNER);
    return new RevMobBanner();
  }

  public RevMobFullscreen CreateFullscreen() {
    send(started ? "AdDidReceive" : "AdDidFail", ADTYPE.FULLSCREEN);
    return new RevMobFullscreen(this, started);
  }

  public RevMobFullscreen CreateRewardedVideo() {
    if (started) send("RewardedVideoLoaded");
    else send("AdDidFail", ADTYPE.REWARDED_VIDEO);
    return new RevMobFullscreen(this, started);
  }
}

public class RevMobBanner {
  public bool visible { get; private set; }
  public void Show() { visible = true; AdStandIns.log("RevMob", "banner shown"); }
  public void Hide() { visible = false; AdStandIns.log("RevMob", "banner hidden"); }
  public void Release() => visible = false;
}

public class RevMobFullscreen {
  readonly RevMob revmob;
  bool loaded;

  internal RevMobFullscreen(RevMob revmob, bool loaded) { this.revmob = revmob; this.loaded = loaded; }

  public void Show() => show(RevMob.ADTYPE.FULLSCREEN);
  public void ShowVideo() => show(RevMob.ADTYPE.VIDEO);

  void show(string type) {
    if (!loaded) return;
    loaded = false;
    revmob.send("AdDisplayed", type);
    revmob.send("UserClosedTheAd", type);
  }

  public void ShowRewardedVideo() {
    if (!loaded) return;
    loaded = false;
    revmob.send("RewardedVideoStarted");
    revmob.send("RewardedVideoFinished");
    revmob.send("RewardedVideoCompleted");
    revmob.send("UserClosedTheAd", RevMob.ADTYPE.REWARDED_VIDEO);
  }

  /// <summary>
  /// This is empty in this stub, unlike RevMob, which hides the ad.
  /// </summary>
  public void Hide() { }
  public void Release() => loaded = false;
}
