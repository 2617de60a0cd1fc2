  /*
   * Defines three analytics events that each turn constructor values into a fixed event name plus
   * parameters. The ad-fetch and retention events build a string dictionary for the crunchy
   * payload. The expired-fetch event uses one name constant for three analytics backends, with
   * parameters shaped for each. All fields are set in constructors and never reassigned.
   */
  using System;
  using System.Collections.Generic;
  using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
  using com.beltelor.LORVARELLib.Data;
  using com.beltelor.LORVARELLib.Data.typeclasses;
  using com.beltelor.LORVARELLib.Extensions;
  using com.beltelor.LORVARELLib.Functional;
  using com.beltelor.ObroVia.AdNetworks;
  using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
  using com.beltelor.GoogleAnalytics;

  namespace com.beltelor.ObroVia.Analytics {
    public class AE_LORVARELAds_AdFetch : ICrunchyEvent {
      public readonly AdNetwork network;
      public readonly AdType type;
      public readonly AdFetchReportState kind;

      public AE_LORVARELAds_AdFetch(AdNetwork network, AdType type, AdFetchReportState kind) {
        this.network = network;
        this.type = type;
        this.kind = kind;
      }

      public CrunchyData crunchy {
        get {
          const string name = "ad-fetch";
          // Each enum is passed through Str.s with its own formatter, so the dictionary holds only
          // strings under fixed keys.
          var data = new Dictionary<string, string> {
            {"network", Str.s(network, AdNetwork_.str)},
            {"ad-type", Str.s(type, AdType_.str)},
            {"kind", Str.s(kind, AdFetchReportState_.str)}
          };
          return new CrunchyData(name, data);
        }
      }
    }

    public class AE_LORVARELAds_OGuryFetchExpired : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
      public readonly Duration timeout;

      public AE_LORVARELAds_OGuryFetchExpired(Duration timeout) {
        this.timeout = timeout;
      }

      public string eventName { get { return name; } }

      public GAEvent toGA() {
        // The GA label carries whole seconds while the Firebase and Flurry parameters below carry
        // milliseconds, so a 5-second timeout reports 5 here and 5000 there.
        return new GAEvent(eventName, null, timeout.seconds.ToString());
      }

      public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
        return
          FirebaseEvent.createEmptyParams()
            .addAnd("timeout", FirebaseEvent.param((long)timeout.millis));
      }

      public IDictionary<string, string> flurryParams() {
        return
          FlurryEvent.createEmptyParams()
            .addAnd("timeout", timeout.millis.ToString());
      }

      const string name = "tlpads_ogury_fetch_expired";
    }

    public class AE_Retention : ICrunchyEvent {
      readonly DateTime firstBootupTime;
      readonly Option<DateTime> lastBootupTime;

      public AE_Retention(DateTime firstBootupTime, Option<DateTime> lastBootupTime) {
        this.firstBootupTime = firstBootupTime;
        this.lastBootupTime = lastBootupTime;
      }

      public CrunchyData crunchy {
        get {
          const string name = "retention";
          return new CrunchyData(
            name,
            new Dictionary<string, string>()
              .addAnd("first_bootup", Str.s(firstBootupTime.secondsFromNow()))
              .addOptAnd("last_bootup", lastBootupTime.map(d => Str.s(d.secondsFromNow())))
          );
        }
      }
    }
  }
