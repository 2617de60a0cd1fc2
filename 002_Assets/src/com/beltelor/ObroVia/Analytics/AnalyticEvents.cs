/*
 * Defines analytics events that each render themselves for several backends: Google Analytics
 * through toGA, Firebase and Flurry through parameter dictionaries, and Crunchy through a type
 * string plus extra parameters. Each class has a fixed eventName, and its constructor data feeds
 * every backend's output. AE_DConsoleInvoked returns shared static empty dictionaries instead of
 * allocating, so callers must treat those results as read-only.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Utilities;
using static com.beltelor.LORVARELLib.Extensions.IDictionaryExts;

// ReSharper disable InconsistentNaming
namespace com.beltelor.ObroVia.Analytics {
  /// <summary>
  /// Goes only to Google Analytics, because it implements no Firebase, Flurry or Crunchy interface.
  /// </summary>
  public class AE_SessionKeepAlive :
    IConvertableToGAEvent
  {
    public string eventName => "session_keep_alive";

    public GAEvent toGA() =>
      new GAEvent(eventName: eventName);
  }

  public class AE_DConsoleInvoked :
    IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent, ICrunchyEvent
  {
    public string eventName => "dconsole_invoked";

    public GAEvent toGA() =>
      new GAEvent(eventName: eventName);

    /// <summary>
    /// Returns the one shared static dictionary, so adding keys here would leak them into every
    /// other user of it.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.emptyParamsDoNotMutate;

    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.emptyParamsDoNotMutate;

    public CrunchyData crunchy => new CrunchyData(
      type: "dconsole", crunchyExtraParams: CrunchyData.emptyParams__doNotMutate
    );
  }

  public class AE_TLPIAB_QuerySKUsError :
    IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent, ICrunchyEvent
  {
    public readonly string errorMessage;

    public string eventName => "tlpiab_query_skus_error";

    public AE_TLPIAB_QuerySKUsError(string errorMessage) {
      this.errorMessage = errorMessage;
    }

    /// <summary>
    /// The error message becomes the GA action, passed through trimTo with a limit of 500.
    /// </summary>
    public GAEvent toGA() =>
      new GAEvent(
        eventName: eventName,
        action: errorMessage.trimTo(500, false)
      );

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("error_msg", FirebaseEvent.param(errorMessage));

    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams()
        .addAnd("error_msg", errorMessage);

    public CrunchyData crunchy => new CrunchyData(
      type: "tlpiab-query-skus-error", crunchyExtraParams: CrunchyData.emptyParams__doNotMutate
    );
  }

  public class AE_TLPIAB_Purchase :
    IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent, ICrunchyEvent
  {
    /// <summary>
    /// Numeric code and message of a failed purchase; the event holds one only when the purchase
    /// failed.
    /// </summary>
    public struct Error {
      public readonly int errorNo;
      public readonly string errorMsg;

      public Error(int errorNo, string errorMsg) {
        this.errorNo = errorNo;
        this.errorMsg = errorMsg;
      }
    }

    public readonly string sku;
    public readonly Option<Error> error;

    public string eventName => "tlpiab_purchase";

    public AE_TLPIAB_Purchase(string sku, Option<Error> error) {
      this.sku = sku;
      this.error = error;
    }

    /// <summary>
    /// With no error the category is "success" and the action is the sku; with an error they are
    /// "error" and the error message, so GA loses the sku on failure.
    /// </summary>
    public GAEvent toGA() =>
      new GAEvent(
        eventName: eventName,
        category: error.fold("success", _ => "error"),
        action: error.fold(() => sku.trimTo(500, false), error => error.errorMsg.trimTo(500, false))
      );

    /// <summary>
    /// The sku is passed with Trim.DontTrim, errorNo is widened to long for Firebase's numeric
    /// parameter, and both error entries are built from the optional error.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("sku", FirebaseEvent.param(sku, FirebaseEvent.Trim.DontTrim))
        .addOptAnd("errorNo" , error.map(err => FirebaseEvent.param((long) err.errorNo )))
        .addOptAnd("error"   , error.map(err => FirebaseEvent.param(err.errorMsg)));

    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams()
        .addAnd("sku", sku)
        .addOptAnd("errorNo", error.map(a => a.errorNo.ToString()))
        .addOptAnd("error", error.map(a => a.errorMsg));

    /// <summary>
    /// Crunchy gets the sku and only the error number from the error, never its message.
    /// </summary>
    public CrunchyData crunchy => new CrunchyData(
      type: "tlpiab-purchase",
      crunchyExtraParams:
        new Dictionary<string, string> {
          {"sku", sku},
        }.addOptAnd(
          "errorNo" ,
          error.map(a => a.errorNo.ToString())
        )
    );
  }
}
