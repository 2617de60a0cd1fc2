/*
 * Build-wide settings: the list of error-reporting setups the game starts with, and the portrait
 * flag.
 */
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger.Reporting;

public static class LORVARELSettings {
  /// <summary>
  /// One error-reporting setup: the Sentry DSN as an Option, the app's identity, the callbacks for
  /// tags and extras, and the onlySendUniqueErrors flag.
  /// </summary>
  public struct ErrorReportingData {
    public readonly Option<SentryAPI.Dsn> sentryDsn;
    public readonly ErrorReporter.AppInfo appInfo;
    /// <summary>
    /// Each callback receives an add function; a body that never calls it, such as add =&gt; { },
    /// adds nothing.
    /// </summary>
    public readonly Act<SentryAPI.AddFn> addTags, addExtras;
    public readonly bool onlySendUniqueErrors;

    public ErrorReportingData(
      Option<SentryAPI.Dsn> sentryDsn, ErrorReporter.AppInfo appInfo,
      Act<SentryAPI.AddFn> addTags, Act<SentryAPI.AddFn> addExtras, bool onlySendUniqueErrors
    ) {
      this.sentryDsn = sentryDsn;
      this.appInfo = appInfo;
      this.addTags = addTags;
      this.addExtras = addExtras;
      this.onlySendUniqueErrors = onlySendUniqueErrors;
    }
  }

  /// <summary>
  /// Holds one setup, built from the generated build info; neither its tag nor its extra callback
  /// adds anything.
  /// </summary>
  public static readonly IEnumerable<ErrorReportingData> errorReportingData = new[] {
    new ErrorReportingData(
      SentryAPI.Dsn.fromDsnString(GeneratedBuildInfo.sentryDSN),
      new ErrorReporter.AppInfo(
        GeneratedBuildInfo.bundleIdentifier, GeneratedBuildInfo.bundleVersion, GeneratedBuildInfo.productName
      ),
      add => { }, add => { }, onlySendUniqueErrors: true
    )
  };

  public static readonly bool portrait = false;
}
