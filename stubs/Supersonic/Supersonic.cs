// Stand-in for the Supersonic (ironSource) Unity plug-in: the agent and its static events. Init
// with an app key succeeds and a video or interstitial is ready a frame later (without one, init
// fails through the init-failed events and no video is available); a shown interstitial closes, a
// shown rewarded video rewards and closes, and the next video is already cached (availability
// stays on, as a change to unavailable tells the adapter the cached video expired).
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

public class SupersonicError {
  public readonly int code;
  public readonly string description;
  public SupersonicError(int code, string description) { this.code = code; this.description = description; }
  public override string ToString() => $"SupersonicError({code}, {description})";
}

public class SupersonicPlacement {
  public readonly string placementName;
  public SupersonicPlacement(string placementName) { this.placementName = placementName; }
  public override string ToString() => $"SupersonicPlacement({placementName})";
}

public class Supersonic {
  public static readonly Supersonic Agent = new Supersonic();

  bool started, interstitialReady, videoAvailable;

  static void later(Action a) => ASync.AfterXFrames(1, a);

  public void start() => started = true;

  /// <summary>Runs success a frame later, or, without an app key, fail with the init error.</summary>
  static void init(string kind, string appKey, Action success, Action<SupersonicError> fail) => later(() => {
    if (!Agent.started) return;
    if (!string.IsNullOrEmpty(appKey)) { success(); return; }
    AdStandIns.log("Supersonic", $"{kind} init failed: no app key");
    fail(new SupersonicError(501, "Invalid app key"));
  });

  public void initInterstitial(string appKey, string userId) => init(
    "interstitial", appKey, () => SupersonicEvents.raise(SupersonicEvents.onInterstitialInitSuccessEvent),
    e => SupersonicEvents.onInterstitialInitFailedEvent?.Invoke(e)
  );

  public void initRewardedVideo(string appKey, string userId) => init("rewarded video", appKey, () => {
    SupersonicEvents.raise(SupersonicEvents.onRewardedVideoInitSuccessEvent);
    setVideoAvailable(true);
  }, e => {
    SupersonicEvents.onRewardedVideoInitFailEvent?.Invoke(e);
    setVideoAvailable(false);
  });

  public void initOfferwall(string appKey, string userId) => init(
    "offerwall", appKey, () => SupersonicEvents.raise(SupersonicEvents.onOfferwallInitSuccessEvent),
    e => SupersonicEvents.onOfferwallInitFailEvent?.Invoke(e)
  );

  void setVideoAvailable(bool available) {
    videoAvailable = available;
    AdStandIns.log("Supersonic", $"rewarded video {(available ? "available" : "unavailable")}");
    SupersonicEvents.onVideoAvailabilityChangedEvent?.Invoke(available);
  }

  public void loadInterstitial() => later(() => {
    interstitialReady = true;
    AdStandIns.log("Supersonic", "interstitial ready");
    SupersonicEvents.raise(SupersonicEvents.onInterstitialReadyEvent);
  });

  public bool isInterstitialReady() => interstitialReady;

  public void showInterstitial() {
    if (!interstitialReady) {
      SupersonicEvents.onInterstitialShowFailedEvent?.Invoke(new SupersonicError(509, "No ads to show"));
      return;
    }
    interstitialReady = false;
    AdStandIns.log("Supersonic", "interstitial shown");
    SupersonicEvents.raise(SupersonicEvents.onInterstitialShowSuccessEvent);
    later(() => {
      AdStandIns.log("Supersonic", "interstitial closed");
      SupersonicEvents.raise(SupersonicEvents.onInterstitialCloseEvent);
    });
  }

  public bool isRewardedVideoAvailable() => videoAvailable;
  public bool isRewardedVideoPlacementCapped(string placementName) => false;

  public void showRewardedVideo(string placementName) {
    if (!videoAvailable) {
      SupersonicEvents.onRewardedVideoShowFailEvent?.Invoke(new SupersonicError(509, "No ads to show"));
      return;
    }
    AdStandIns.log("Supersonic", $"rewarded video {placementName} opened");
    SupersonicEvents.raise(SupersonicEvents.onRewardedVideoAdOpenedEvent);
    later(() => {
      AdStandIns.log("Supersonic", $"rewarded video {placementName} rewarded and closed");
      SupersonicEvents.onRewardedVideoAdRewardedEvent?.Invoke(new SupersonicPlacement(placementName));
      SupersonicEvents.raise(SupersonicEvents.onRewardedVideoAdClosedEvent);
    });
  }
}

public class SupersonicEvents : MonoBehaviour {
  public static Action
    onRewardedVideoInitSuccessEvent, onRewardedVideoAdOpenedEvent, onRewardedVideoAdClosedEvent,
    onVideoStartEvent, onVideoEndEvent, onInterstitialInitSuccessEvent, onInterstitialReadyEvent,
    onInterstitialShowSuccessEvent, onInterstitialClickEvent, onInterstitialCloseEvent,
    onOfferwallInitSuccessEvent, onOfferwallOpenedEvent, onOfferwallClosedEvent;
  public static Action<SupersonicError>
    onRewardedVideoInitFailEvent, onInterstitialInitFailedEvent, onInterstitialLoadFailedEvent,
    onInterstitialShowFailedEvent, onOfferwallInitFailEvent, onOfferwallShowFailEvent,
    onGetOfferwallCreditsFailEvent, onRewardedVideoShowFailEvent;
  public static Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
  public static Action<bool> onVideoAvailabilityChangedEvent;
  public static Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;

  internal static void raise(Action a) => a?.Invoke();

  // The plug-in's own patch of a misnamed native callback; the stand-in's callbacks are all named right.
  public static void FixedBadCallbackName() { }
}
