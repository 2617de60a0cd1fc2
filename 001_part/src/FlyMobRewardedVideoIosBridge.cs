/*
 * Wraps a native iOS rewarded-video library behind the shared bridge base class. The constructor
 * registers this instance on the listener singleton and then creates the native video for its
 * zone. Load, Show and IsLoaded call straight into the native functions. The public Did* methods
 * turn native-side events into the base class notifications.
 */
using System.Runtime.InteropServices;
using UnityEngine;

#pragma warning disable 0649 // Field is never assigned to

public class FlyMobRewardedVideoIosBridge : FlyMobRewardedVideoBaseBridge {
  /// <summary>
  /// The "__Internal" library name binds these externs to functions linked into the app binary
  /// itself, as iOS requires for native plugins.
  /// </summary>
  [DllImport ("__Internal")]  private static extern void FlyMobSDKCreateRewardedVideo(int zoneID);
  [DllImport ("__Internal")]   private static extern void FlyMobSDKLoadRewardedVideo();
  [DllImport ("__Internal")]   private static extern void FlyMobSDKShowRewardedVideo();
  [DllImport ("__Internal")]   private static extern bool FlyMobSDKIsRewardedVideoRedy();

  public static void FlyMobSDK () {
  }


  public void DidLoadAd () {
    notifyLoaded ();
  }

  public void DidFailToLoadAd () {
    notifyFailed ();
  }

  public void DidShow () {
    notifyShown ();
  }

  public void DidStart () {
    notifyStarted ();
  }

  public void DidClose () {
    notifyClosed ();
  }

  public void DidComplete () {
    notifyCompleted ();
  }

  public void DidExpire () {
    notifyExpired ();
  }

  public FlyMobRewardedVideoIosBridge(
    int zoneId, IFlyMobRewardedVideoBridgeListener listener
  ) : base ( zoneId, listener ) {
    // Configure runs before instance is read, and the bridge is assigned before the native video
    // is created.
    FlyMobRewardedVideoIosBridgeListener.Configure ();
    FlyMobRewardedVideoIosBridgeListener.instance.Bridge = this;
    FlyMobSDKCreateRewardedVideo (zoneId);
  }

  public override void Load () {
    FlyMobSDKLoadRewardedVideo ();
  }

  public override void Show () {
    FlyMobSDKShowRewardedVideo ();
  }

  /// <summary>
  /// The readiness answer comes from the native side on every call; no loaded state is kept in this
  /// class.
  /// </summary>
  public override bool IsLoaded () {
    return FlyMobSDKIsRewardedVideoRedy ();
  }

  public FlyMobRewardedVideoIosBridgeListener BridgeListener { get; set; }

  public override void OnDestroy () {
    Debug.Log ( "FlyMobIosBridge:OnDestroy(). Not implemented yet!" );
  }
}
