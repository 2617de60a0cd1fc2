/*
 * Keeps one listener object that survives scene loads and receives native interstitial callbacks.
 * The fixed object name set in Awake and Configure lets messages addressed by that name reach it.
 * Each callback ignores its string argument and forwards to the bridge on the shared instance, so
 * Bridge must be set before any callback arrives.
 */
using UnityEngine;

public class FlyMobInterstitialIosBridgeListener : MonoBehaviour {

	public static FlyMobInterstitialIosBridgeListener instance;

	public FlyMobInterstitialIosBridge Bridge { get; set; }

	/// <summary>
	/// Reuses a listener already in the scene before creating a new object, so only one is kept as
	/// the instance.
	/// </summary>
	private static void ensureInstance() {
		if (instance == null) {		
			instance = FindObjectOfType(typeof(FlyMobInterstitialIosBridgeListener)) as FlyMobInterstitialIosBridgeListener;	
			if (instance == null) {
				instance = new GameObject ("FlyMobInterstitialIosBridgeListener").AddComponent<FlyMobInterstitialIosBridgeListener> ();
			}
		}
	}

	private void Awake() {
		this.name = "FlyMobInterstitialIosBridgeListener";
		DontDestroyOnLoad (this.transform.gameObject);
	}

	public void InterstitialDidLoadAd(string args)
	{
		instance.Bridge.DidLoadAd ();
	}

	public void InterstitialDidFailToLoadAd(string args)
	{
		instance.Bridge.DidFailToLoadAd ();
	}

	public void InterstitialDidShow(string args)
	{
		instance.Bridge.DidShow ();
	}

	public void InterstitialDidClick(string args)
	{
		instance.Bridge.DidClick ();
	}

	public void InterstitialDidClose(string args)
	{
		instance.Bridge.DidClose ();
	}

	public void InterstitialDidExpire(string args)
	{
		instance.Bridge.DidExpire ();
	}


	public static void Configure() {
		ensureInstance();
		instance.name = "FlyMobInterstitialIosBridgeListener";
	}

}
