/*
 * Registers error reporters with Unity in the static constructor; the empty init method lets
 * callers trigger it. A Firebase crash reporter is added only on Android with the Firebase part
 * enabled. Then, for each Sentry DSN of each errorReportingData entry, a reporter is built with
 * variant and platform tags, the entry's tags and extras, and a user record from the analytics
 * client id and segment. In the editor it only logs; elsewhere it sends to the DSN's URL.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.crash;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Logger.Reporting;
using static com.beltelor.LORVARELLib.Logger.Reporting.SentryAPI;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;

namespace com.beltelor.ObroVia {
  public static class LORVARELErrorReporting {
    /// <summary>
    /// Calling this runs the static constructor below if it has not run yet, and that constructor
    /// does all the registration.
    /// </summary>
    public static void init() {}

    static LORVARELErrorReporting() {
      if (Parts.firebase && Application.platform == RuntimePlatform.Android) {
        ErrorReporter.registerToUnity(new FirebaseCrash().createOnError());
        if (Log.isDebug) Log.rdebug("Registered Firebase error reporter");
      }
      else
        if (Log.isDebug)
          Log.rdebug(
            $"Not registering Firebase error reporter: part enabled={Parts.firebase}," +
            $" platform={Application.platform}"
          );

      foreach (var eData in LORVARELSettings.errorReportingData) {
        // An entry with several DSNs gets one reporter per DSN, and an entry with none registers
        // nothing.
        foreach (var dsn in eData.sentryDsn) {
          var extraData = new ExtraData(
            add => {
              add(
                "GameVariant",
                Option.getOrElse(GeneratedBuildInfo.gameVariantName, "")
              );
              add("LORVARELLibPlatformName", Platform.name);
              add("LORVARELLibPlatformSubname", Platform.subname);
              add("LORVARELLibPlatformFullName", Platform.fullName);
              eData.addTags(add);
            }, 
            eData.addExtras
          );
          var obroViaData = new These<UserInterface.Id, UserInterface.IpAddress>(
            new UserInterface.Id(ObroViaAnalytics.clientId.value)
          );

          var sendOnErrorData = new SendOnErrorData(
            "obrovia", eData.appInfo, extraData,
            new UserInterface(
              obroViaData,
              None._, None._,
              ReadOnlyDictionary.asReadOnly(
                new Dictionary<string, string> { { "ObroViaSegment", ObroViaAnalytics.segment.value.ToString() } }
              )
            ).some()
          );

          var reporter = Application.isEditor 
            ? SentryAPI.createLogOnError(sendOnErrorData, dsn)
            : SentryAPI.createSendOnError(sendOnErrorData, dsn.reportingUrl, dsn.keys, eData.onlySendUniqueErrors);

          ErrorReporter.registerToUnity(reporter);
          if (Log.isDebug) Log.rdebug("Registered sentry error reporter");
        }
      }
    }
  }
}
