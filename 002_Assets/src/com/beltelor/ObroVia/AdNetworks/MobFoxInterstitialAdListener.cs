/*
 * Receives MobFox interstitial callbacks as a BaseAdListener for the Java interface named in its
 * constructor and raises the matching C# events. A failure passes on the Java exception's message.
 */
using System;
using com.beltelor.LORVARELLib.Android.Ads;
using com.beltelor.LORVARELLib.Android.Bindings.java.lang;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  public class MobFoxInterstitialAdListener : BaseAdListener {
    /** Invoked on failure. **/
    public event Act<string> failed; // onError

    public event Action finished; // onFinish
  
    public event Action loaded; // onLoad
    public event Action closed; // onClose

    /** Invoked when user clicks on interstitial. **/
    public event Action clicked; // onClick

    /** Invoked when interstitial overlay is shown to the user. **/
    public event Action shown; // onShow
    public MobFoxInterstitialAdListener() : base("com.mobfox.sdk.interstitialads.InterstitialAdListener") { }
    
    public void onInterstitialLoaded(AndroidJavaObject interstitial) => 
      invoke(() => loaded);
    /// <summary>
    /// The exception is read through the Throwable wrapper so failed handlers get a plain string.
    /// </summary>
    public void onInterstitialFailed(AndroidJavaObject interstitial, AndroidJavaObject exception) =>
      invoke(() => failed, new Throwable(exception).message);
    public void onInterstitialClosed(AndroidJavaObject interstitial) =>
      invoke(() => closed);
    /// <summary>
    /// Unlike the other callbacks, this one takes no interstitial argument.
    /// </summary>
    public void onInterstitialFinished() => invoke(() => finished);
    public void onInterstitialClicked(AndroidJavaObject interstitial) => 
      invoke(() => clicked);
    /// <summary>
    /// Raises shown, which createInterstitialListener in MobFoxAdNet leaves without a logging
    /// handler.
    /// </summary>
    public void onInterstitialShown(AndroidJavaObject interstitial) => 
      invoke(() => shown);
  }
}
