/*
 * Checks startup services after an engine reset before each test: error reporting into the
 * Firebase crash record, the batch redeem path, SIM country lookup per platform, reading the
 * stored log level and the delayed subsystem's retrying init.
 */
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.Services;
using Firebase;
using UnityEngine;
using Xunit;

public class StartupServicesTests {
  /// <summary>
  /// xUnit builds a new instance for each test, so this reset runs before every one.
  /// </summary>
  public StartupServicesTests() { EngineHost.reset(); }

  static Option<string> country(RuntimePlatform platform) {
    EngineHost.platform = platform;
    // The geocoder's constructor is not public, so Activator is called with nonPublic set to true.
    var geocoder = (ITLPGeocoder) Activator.CreateInstance(typeof(LORVARELGeocoder), true);
    return geocoder.androidCountryCode.value.get;
  }

  [Fact]
  public void errorsReachFirebaseCrashBatchRedeemsFakeAndSimGivesCountry() {
    LORVARELErrorReporting.init();
    Debug.LogError("boom");
    Assert.Contains(FirebaseCrashStandIn.reports, r => r.StartsWith("Error: boom"));

    var logs = new List<string>();
    Application.LogCallback onLog = (msg, _, __) => logs.Add(msg);
    Application.logMessageReceived += onLog;
    BatchSupport.init(new BatchCfg()).redeemCode("X");
    Application.logMessageReceived -= onLog;
    Assert.Contains(logs, l => l.EndsWith("FakeBatchOps: redeemCode(X)"));

    AndroidJava.simCountryIso = "us";
    try {
      // The SIM country comes back only on Android; on iPhone the result is empty.
      Assert.Equal(F.some("us"), country(RuntimePlatform.Android));
      Assert.Equal(F.none<string>(), country(RuntimePlatform.IPhonePlayer));
    }
    finally { AndroidJava.simCountryIso = ""; }
  }

  [Fact]
  public void storedLogLevelIsAppliedUnlessItIsNoLevel() {
    var log = Log.defaultLogger;
    try {
      // "3" sets WARN; "none" and "99" must then leave the level at WARN.
      foreach (var (stored, expected) in new[] { ("3", Log.Level.WARN), ("none", Log.Level.WARN), ("99", Log.Level.WARN) }) {
        PlayerPrefs.SetString("ReadLogLevel_level_v2", stored);
        log.readLogLevel();
        Assert.Equal(expected, log.level);
      }
    }
    finally { log.level = Log.Level.INFO; }
  }

  [Fact]
  public void delayedSubsystemMapsItsSourceOnceItIsThere() {
    var source = F.none<string>();
    var reads = 0;
    var subsystem = DelayedInitSubsystem.a<string, int>(
      () => { reads++; return source; }, s => int.TryParse(s, out var i) ? F.some(i) : F.none<int>(),
      "test", Log.defaultLogger, null
    );
    // Each tryInit before success reads the source again: none gives none, and "x" fails to parse.
    Assert.Equal(F.none<int>(), subsystem.tryInit());
    source = F.some("x");
    Assert.Equal(F.none<int>(), subsystem.tryInit());
    source = F.some("5");
    Assert.Equal(F.some(5), subsystem.tryInit());
    // Once it has a value, tryInit returns it without reading the source, so reads stays at 3.
    Assert.Equal(F.some(5), subsystem.tryInit());
    Assert.Equal(F.some(5), subsystem.future.value);
    Assert.Equal(3, reads);
  }
}
