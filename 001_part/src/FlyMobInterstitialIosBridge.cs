/*
 * Forwards interstitial ad requests to native functions linked into the iOS build, and turns
 * native callbacks into the base class notifications. The constructor must run before Load, Show
 * or IsLoaded are called. It makes sure the listener object exists, points that listener at this
 * bridge, and creates the native interstitial for the zone.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class FlyMobInterstitialIosBridge : FlyMobInterstitialBaseBridge {

	[DllImport("__Internal", EntryPoint = "FlyMobSDKCreateInterstitial")]
	private static extern void FlyMobSDKCreateInterstitial(int zoneID);

	[DllImport("__Internal", EntryPoint = "FlyMobSDKLoadInterstitial")]
	private static extern void FlyMobSDKLoadInterstitial();

	[DllImport("__Internal", EntryPoint = "FlyMobSDKShowInterstitial")]
	private static extern void FlyMobSDKShowInterstitial();

	[DllImport("__Internal", EntryPoint = "FlyMobSDKIsInterstitialRedy")]
	private static extern bool FlyMobSDKIsInterstitialRedy();

	/**
	 * Listener.
	 */ 
	public FlyMobInterstitialIosBridgeListener BridgeListener { get; set; }

	public static void FlyMobSDK() {
	 }

	/// <summary>
	/// Called by the listener when the native side reports a loaded ad; raises the base class
	/// loaded notification.
	/// </summary>
	public void DidLoadAd() {
		this.notifyLoaded();
	}
	public void DidFailToLoadAd() {
		this.notifyFailed();
	}

	public void DidShow() {
		this.notifyShown();
	}

	public void DidClick() {
		this.notifyClicked();
	}

	public void DidClose() {
		this.notifyClosed();
	}

	public void DidExpire() {
		this.notifyExpired();
	}

	public FlyMobInterstitialIosBridge(int zoneId, IFlyMobInterstitialBridgeListener listener) : base(zoneId, listener) {

		// Configure has to come first, because it creates the listener instance when none exists
		// yet.
		FlyMobInterstitialIosBridgeListener.Configure ();
		FlyMobInterstitialIosBridgeListener.instance.Bridge = this;

		FlyMobSDKCreateInterstitial(zoneId);
	}

	public override void Load () {
		FlyMobSDKLoadInterstitial ();		
	}

	public override void Show () {
		FlyMobSDKShowInterstitial ();
	}

	/// <summary>
	/// Queries the native SDK on every call; no ready state is cached here.
	/// </summary>
	public override bool IsLoaded () {
		return FlyMobSDKIsInterstitialRedy ();
	}

	public override void OnDestroy () {
		Debug.Log ("FlyMobIosBridge:OnDestroy(). Not implemented yet!");
	}
}
