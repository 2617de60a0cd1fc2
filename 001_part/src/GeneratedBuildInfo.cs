/*
 * Holds build-wide settings as public static fields: product identity, optional config URL
 * overrides, cross-promotion and store links, and keys and IDs for outside services. None of the
 * fields is readonly, so any code can reassign them at run time.
 */
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;

public static class GeneratedBuildInfo {
  public static string productName = "Monster Bike Motocross";
  public static string productShortName = "fkr-monstermoto";
  public static string bundleIdentifier = "com.beltelor.monstermoto";
  public static string bundleVersion = "1.3";

  /// <summary>
  /// One declaration sets all four overrides to None, the Option value that holds no custom URL.
  /// </summary>
  public static Option<Url>
  customTestGameCommonConfig = Option<Url>.None,
  customTestGameConfig = Option<Url>.None,
  customObroViaTestConfig = Option<Url>.None,
  customCrunchyUrl = Option<Url>.None;

  public static Option<string> gameVariantName = Option<string>.None;
  public static Option<Url> customXPromoTestConfig = Option<Url>.None;

  /// <summary>
  /// xpromoUrl is held in a filled Option, unlike moreGamesUrl, which is a plain Url.
  /// </summary>
  public static Option<Url> xpromoUrl = new
        Option<Url>(new Url("https://xpromo.example/git-files/xpromo/google-play/xpromo.json"));
  public static Url moreGamesUrl = new Url("https://play.google.com/store/apps/developer?id=Example+Studio");

  public static string androidPublicKey = "ANDROID_PUBLIC_KEY_PLACEHOLDER";

  public static string[] analyticsIds = new [] { "ANALYTICS_ID_PLACEHOLDER" };

  public static string jsonName = "configs";

  public static string sentryDSN = "SENTRY_DSN_PLACEHOLDER";

  // Batch.com //
  public static string batchIOSKey = "";
  public static string batchAndroidKey = "";
  public static string batchGCMSenderId = "";

  // Chartboost //
  public static string noAdsChartboostAppId = "";
  public static string noAdsChartboostAppSecret = "";
}
