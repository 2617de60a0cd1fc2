/*
 * Lists on/off switches for this build, one boolean per integration. Each is a static get-only
 * auto-property whose only value comes from its initializer. The flags are therefore fixed when
 * the type is initialized, and other code cannot change them. Callers read a flag by name; for
 * example, Parts.flymob is true here.
 */
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine.UI;

#pragma warning disable 0649 // Field is never assigned to
#pragma warning disable 0414 // Never used
#pragma warning disable 0414

public static class Parts {
  public static bool adbuddiz { get; } = true;
  public static bool adcolony { get; } = true;
  public static bool admob { get; } = true;
  public static bool amazon { get; } = true;
  /// <summary>
  /// This flag is false, and the obrovia_standard_ampiri_ads flag further down is false too.
  /// </summary>
  public static bool ampiri { get; } = false;
  public static bool applovin { get; } = true;
  public static bool appnext { get; } = true;
  /// <summary>
  /// This flag is also false, as is obrovia_standard_appodeal_ads.
  /// </summary>
  public static bool appodeal { get; } = false;
  public static bool batch { get; } = false;
  public static bool chartboost { get; } = true;
  public static bool firebase { get; } = true;
  public static bool flurry_analytics { get; } = false;
  public static bool flymob { get; } = true;
  public static bool giftiz { get; } = false;
  public static bool google_play_services { get; } = true;
  public static bool greedygame { get; } = true;
  public static bool inlocomedia { get; } = true;
  public static bool inmobi { get; } = true;
  public static bool inneractive { get; } = true;
  public static bool kidoz { get; } = true;
  public static bool marsmedia { get; } = true;
  public static bool mediabrix { get; } = true;
  public static bool mobfox { get; } = true;
  public static bool mopub { get; } = true;
  public static bool ogury { get; } = false;
  public static bool openiab { get; } = true;
  public static bool prime31_menuitem { get; } = true;
  public static bool prime_iap { get; } = true;
  public static bool revmob { get; } = true;
  public static bool rocq { get; } = false;
  public static bool smaato { get; } = true;
  public static bool superawesome { get; } = true;
  public static bool supersonic { get; } = true;
  /// <summary>
  /// The obrovia flags form one group. Of its seven entries, only the ampiri and appodeal variants
  /// are false.
  /// </summary>
  public static bool obrovia { get; } = true;
  public static bool obrovia_ads { get; } = true;
  public static bool obrovia_config { get; } = true;
  public static bool obrovia_standard_ads { get; } = true;
  public static bool obrovia_standard_ampiri_ads { get; } = false;
  public static bool obrovia_standard_appodeal_ads { get; } = false;
  public static bool obrovia_standard_shared_ads { get; } = true;
  /// <summary>
  /// Apart from the obrovia group placed just above, the list keeps alphabetical order.
  /// </summary>
  public static bool unityads { get; } = true;
  public static bool vungle { get; } = true;
  public static bool wildtangent { get; } = false;
}
