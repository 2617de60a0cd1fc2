using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Android.Bindings.com.beltelor.tlplib {
  /// <summary>The library's own Java side.</summary>
  public static class LORVARELBridge {
    internal static readonly AndroidJavaClass klass = Droid.javaClass("com.beltelor.tlplib.LORVARELBridge");

    /// <summary>
    /// Geocodes the last known location on a Java thread: Right(None) without a location, Left with
    /// the error message when the lookup fails.
    /// </summary>
    public static Future<Either<string, Option<string>>> countryCodeFromLastKnownLocation =>
      Future<Either<string, Option<string>>>.async(p => klass.CallStatic(
        "countryCodeFromLastKnownLocation", AndroidActivity.current.java, new CountryCodeListener(p)
      ));

    class CountryCodeListener : JavaProxy {
      readonly Promise<Either<string, Option<string>>> promise;

      public CountryCodeListener(Promise<Either<string, Option<string>>> promise)
        : base("com.beltelor.tlplib.LORVARELBridge$CountryCodeListener") { this.promise = promise; }

      void onCountryCode(string code) => ASync.OnMainThread(() => promise.complete(F.right<string, Option<string>>(F.opt(code))));
      void onError(string message) => ASync.OnMainThread(() => promise.complete(F.left<string, Option<string>>(message)));
    }
  }
}
