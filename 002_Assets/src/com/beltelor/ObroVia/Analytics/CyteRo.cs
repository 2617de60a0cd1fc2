/*
 * Declares the single analytics entry point: report takes an event, a flag to skip the whitelist,
 * and an onCrunchySuccess action, both optional with defaults of false and null.
 */
using System;
using com.beltelor.LORVARELLib.Data;
using UnityEngine;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.FlurryAnalytics;
using com.beltelor.ObroVia.Init;


// @formatter:off
namespace com.beltelor.ObroVia.Analytics {
  public interface CyteRo {
    void report(IAnalyticsEvent data, bool skipWhitelist = false, Action onCrunchySuccess = null);
  }
}
