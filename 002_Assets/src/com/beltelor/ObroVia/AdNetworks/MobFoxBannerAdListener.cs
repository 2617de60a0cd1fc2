/*
 * Receives MobFox banner callbacks as a BaseAdListener for the Java interface named in its
 * constructor and raises the matching C# events. Each on... method forwards to one event through
 * invoke.
 */
using System;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Android.Ads;
using com.beltelor.LORVARELLib.Android.Bindings.java.lang;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  public class MobFoxBannerAdListener : BaseAdListener {
    /** Invoked on failure. **/
    public event Act<string> failed; // onError

    public event Action finished; // onFinish
    
    public event Action loaded; // onLoad
    public event Action closed; // onClose

    /** Invoked when user clicks on banner. **/
    public event Action clicked; // onClick

    /** Invoked when we don't have fill. **/
    public event Action noFill; // onNoFill
    public MobFoxBannerAdListener() : base("com.mobfox.sdk.bannerads.BannerListener") { }
    
    public void onBannerLoaded(AndroidJavaObject banner) => 
      invoke(() => loaded);
    /// <summary>
    /// The Java exception is wrapped in Throwable so failed handlers receive its message string
    /// rather than a Java object.
    /// </summary>
    public void onBannerError(AndroidJavaObject banner, AndroidJavaObject exception) =>
      invoke(() => failed, new Throwable(exception).message);
    public void onBannerClosed(AndroidJavaObject banner) =>
      invoke(() => closed);

    public void onBannerFinished() => invoke(() => finished);
    public void onBannerClicked(AndroidJavaObject banner) =>
      invoke(() => clicked);
    public void onNoFill(AndroidJavaObject banner) => 
      invoke(() => noFill);
  }
}
