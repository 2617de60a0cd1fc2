/*
 * Works out a country code on Android, trying the phone's SIM or network ISO first and then the
 * bridge's last known location. Other platforms resolve at once to None. The no-op variant exposes
 * a future that nothing here ever completes.
 */
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Android.Bindings.android.telephony;
using com.beltelor.LORVARELLib.Android.Bindings.com.beltelor.tlplib;
using com.beltelor.LORVARELLib.Concurrent;

namespace com.beltelor.ObroVia.Services {
  public class LORVARELGeocoderNoOp : ITLPGeocoder {
    public static readonly LORVARELGeocoderNoOp instance = new LORVARELGeocoderNoOp();
    public Future<Option<string>> androidCountryCode { get; } = Future<Option<string>>.unfulfilled;

    LORVARELGeocoderNoOp() {}
  }

  public class LORVARELGeocoder : ITLPGeocoder {
    public static readonly ITLPGeocoder instance = new LORVARELGeocoder();
    public Future<Option<string>> androidCountryCode { get; }

    LORVARELGeocoder() {
      // The value is decided once, at construction. If phoneCountryIso is present it succeeds
      // immediately. Otherwise the location lookup's right value is flattened into an Option.
      androidCountryCode =
        UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android
          ? AndroidActivity.current.telephonyManager.phoneCountryIso.fold(
              () => LORVARELBridge.countryCodeFromLastKnownLocation.map(a => a.rightValue.flatten()),
              country => Future.successful(F.some(country))
            )
          : Future.successful(Option<string>.None)
      ;
    }
  }
}
