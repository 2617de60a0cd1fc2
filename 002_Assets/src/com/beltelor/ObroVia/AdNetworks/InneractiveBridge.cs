namespace com.beltelor.ObroVia.AdNetworks {
  using System;
  using UnityEngine;
  using com.beltelor.LORVARELLib.Android;
  using com.beltelor.LORVARELLib.Android.Ads;
  using com.beltelor.LORVARELLib.Functional;
  using com.beltelor.ObroVia.Configuration;

  public static class InneractiveBridge {
    public static readonly AndroidJavaClass klass = new AndroidJavaClass("com.beltelor.inneractive.UnityBridge");

    /// <summary>
    /// Must come before createBanner or createInterstitial.
    /// </summary>
    public static void init() { klass.CallStatic("init"); }

    /// <summary>
    /// Sends the enum's int value, so the AndroidLogLevel numbers must match what the Java side
    /// expects.
    /// </summary>
    public static void setLogLevel(AndroidLogLevel level) { klass.CallStatic("setLogLevel", (int) level); }
    public static void setVideoTestMode(bool enabled) { klass.CallStatic("setVideoTestMode", enabled); }

    /// <summary>
    /// Java sends these as ints and failed() casts them by position, so members must not be
    /// reordered or removed. A code past the end becomes an unnamed enum value, not UNSPECIFIED.
    /// </summary>
    public enum ErrorCode {
      NO_FILL,
      SERVER_INTERNAL_ERROR,
      SERVER_INVALID_RESPONSE,
      SDK_INTERNAL_ERROR,
      CANCELLED,
      CONNECTION_TIMEOUT,
      CONNECTION_ERROR,
      UNKNOWN_APP_ID,
      INVALID_INPUT,
      ERROR_CODE_NATIVE_VIDEO_NOT_SUPPORTED,
      NATIVE_ADS_NOT_SUPPORTED_FOR_OS,
      UNSPECIFIED
    }
    
    /// <summary>
    /// An unknown age is sent as 0, so the Java side has to treat 0 as not set.
    /// </summary>
    internal static int ageToJava(this Option<int> age) => age.getOrElse(0);
    /// <summary>
    /// An unknown gender is sent as -1; a known gender is sent as its enum int.
    /// </summary>
    internal static int toJava(this Option<InneractiveCfg.Gender> gender) => 
      gender.fold(-1, g => (int) g);
  }

  /// <summary>
  /// The Java side calls the methods below by name through the listener proxy; renaming them breaks
  /// the callbacks with no compile error.
  /// </summary>
  public abstract class InneractiveBaseAdListener : BaseAdListener {
    protected InneractiveBaseAdListener(string javaInterface) : base(javaInterface) {}

    /** On successfully loaded ad */
    public event Action onLoaded;

    /** On ad click, includes all client events for brand building,
    * this creative type includes banners and interstitials from all sizes */
    public event Action onClick;

    /** Just before redirection to external application */
    public event Action onAdWillOpenExternalApp;

    /** Just before full screen internal browser is closed */
    public event Action onInternalBrowserDismissed;

    /** On failure, all sizes */
    public event Act<InneractiveBridge.ErrorCode> onFailure;

    // ====== NOT PUBLIC API ======

#pragma warning disable IDE1006
    // onLoaded
    public void loaded() { invoke(() => onLoaded); }
    // onFailure
    public void failed(int errorCode) { invoke(() => onFailure, (InneractiveBridge.ErrorCode) errorCode); }
    // onClick
    public void clicked() { invoke(() => onClick); }
    // onAdWillOpenExternalApp
    public void adWillOpenExternalApp() { invoke(() => onAdWillOpenExternalApp); }
    // onInternalBrowserDismissed
    public void internalBrowserDismissed() { invoke(() => onInternalBrowserDismissed); }
#pragma warning restore IDE1006
  }

  /** Implement this interface and add it's instance to show the InneractiveBanner ads */
  public class InneractiveBannerAdListener : InneractiveBaseAdListener {
    /// <summary>
    /// The interface name must match the Java banner listener interface exactly.
    /// </summary>
    public InneractiveBannerAdListener() : base("com.beltelor.inneractive.banner.IUnityAdListener") {}

    /** Note: available to the banner ads only - The ad has expanded to full size to reveal additional information */
    public event Action onExpanded;

    /** Note: available to the banner ads only - The ad has moved back to its original size */
    public event Action onCollapsed;

    /** Note: available to the banner ads only - The size of the ad has changed */
    public event Action onResized;

    // ====== NOT PUBLIC API ======

#pragma warning disable IDE1006
    // onExpanded
    public void expanded() { invoke(() => onExpanded); }
    // onCollapsed
    public void collapsed() { invoke(() => onCollapsed); }
    // onResized
    public void resized() { invoke(() => onResized); }
#pragma warning restore IDE1006
  }

  /** Implement this interface and add it's instance to show the InneractiveInterstitial ads */
  public class InneractiveInterstitialAdListener : InneractiveBaseAdListener {
    /// <summary>
    /// The interface name must match the Java interstitial listener interface exactly.
    /// </summary>
    public InneractiveInterstitialAdListener() : base("com.beltelor.inneractive.interstitial.IUnityAdListener") {}

    /** Note: available to the interstitial ads only - Notifies just after the interstitial opens */
    public event Action onShow;

    /** Note: available to the interstitial ads only - Notifies just after the interstitial usage is dismissed */
    public event Action onDismiss;

    /** Note: available to the interstitial ads only - Notifies when the video object usage is completed */
    public event Action onVideoCompleted;

    // ====== NOT PUBLIC API ======

#pragma warning disable IDE1006
    // onShow
    public void shown() { invoke(() => onShow); }
    // onDismiss
    public void dismissed() { invoke(() => onDismiss); }
    // onVideoCompleted
    public void videoCompleted() { invoke(() => onVideoCompleted); }
#pragma warning restore IDE1006
  }

  /// <summary>
  /// Argument order must match the Java createBanner signature; None becomes 0, -1 or null through
  /// the helpers.
  /// </summary>
  public class InneractiveBanner : StandardBanner {
    public InneractiveBanner(
      string appId, 
      bool isTopBanner,
      InneractiveBannerAdListener listener,
      int refreshInterval, 
      Option<int> age, 
      Option<InneractiveCfg.Gender> gender, 
      Option<string> zipCode,
      Option<string> keywords
    ) : base(
      InneractiveBridge.klass.csjo(
        "createBanner",
        appId, isTopBanner, listener, refreshInterval,
        age.ageToJava(), gender.toJava(), zipCode.getOrNull(), keywords.getOrNull()
      )
    ) {}
  }

  /// <summary>
  /// Skip mode is sent as its int value, so the Mode numbers are fixed by the Java side.
  /// </summary>
  public class InneractiveInterstitial : StandardInterstitial {
    public InneractiveInterstitial(
      string appId, 
      Option<int> age, Option<InneractiveCfg.Gender> gender, Option<string> zipCode,
      Option<string> keywords,
      InneractiveInterstitialAdListener listener, 
      bool isPortrait, InneractiveInterstitialSkip.Mode skipMode
    ) : base(InneractiveBridge.klass.csjo(
      "createInterstitial",
      appId,
      age.ageToJava(), gender.toJava(), zipCode.getOrNull(), keywords.getOrNull(),
      listener, isPortrait, (int) skipMode
    )) { }

    public void destroy() => java.Call("destroy");
  }

  public static class InneractiveInterstitialSkip {
    public enum Mode {
      /// <summary>
      /// The values are set explicitly because they go to Java as ints; changing them changes SDK
      /// behaviour.
      /// </summary>
      Default = 0, MinTime = 1, Immediately = 2, Disabled = 3
    }

    /// <summary>
    /// Reads a config string. Matching is exact and case-sensitive, so "Default" or "min_time" fall
    /// through to the default case.
    /// </summary>
    public static Mode parse(string s) {
      switch (s) {
        case "default": return Mode.Default;
        case "min-time": return Mode.MinTime;
        case "immediately": return Mode.Immediately;
        case "disabled": return Mode.Disabled;
        // Unknown text never throws: it logs an error and returns Default, so a typo in config
        // quietly changes how skipping works.
        default: {
          if (LORVARELLib.Logger.Log.isError)
            LORVARELLib.Logger.Log.error(
              $"{s} could not be parsed to {nameof(Mode)} at {nameof(InneractiveInterstitialSkip)}. " +
              $"Setting to {Mode.Default}"
            );
          return Mode.Default;
        }
      }
    }
  }
}
