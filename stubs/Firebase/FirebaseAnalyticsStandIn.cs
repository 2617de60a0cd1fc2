// Stand-in for the Firebase Analytics SDK on the Java side (com.google.firebase.analytics.
// FirebaseAnalytics and the android.os.Bundle of its parameters): records and logs every logged
// event.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Firebase {
  public static class FirebaseAnalyticsStandIn {
    public struct Logged {
      public readonly string name;
      public readonly IReadOnlyDictionary<string, object> parameters;

      public Logged(string name, IReadOnlyDictionary<string, object> parameters) {
        this.name = name;
        this.parameters = parameters;
      }

      public override string ToString() => $"{name}({string.Join(", ", parameters)})";
    }

    public static readonly List<Logged> logged = new List<Logged>();

    [ModuleInitializer]
    internal static void register() {
      var bundles = new Dictionary<JavaStandIn, Dictionary<string, object>>();
      AndroidJava.register(new JavaStandIn("android.os.Bundle") { construct = a => {
        var values = new Dictionary<string, object>();
        Func<object[], object> put = b => { values[(string) b[0]] = b[1]; return null; };
        var bundle = new JavaStandIn("android.os.Bundle") { methods = {
          ["putString"] = put, ["putLong"] = put, ["putDouble"] = put
        } };
        bundles[bundle] = values;
        return bundle;
      } });
      var analytics = new JavaStandIn("com.google.firebase.analytics.FirebaseAnalytics") { methods = {
        ["logEvent"] = a => {
          var b = (JavaStandIn) a[1];
          // Firebase accepts a null bundle for an event without parameters, but here the bundle is
          // a dictionary key, so null throws, as does a bundle logged a second time after its
          // entry is removed.
          logged.Add(new Logged((string) a[0], bundles[b]));
          Debug.Log($"Firebase event: {logged[logged.Count - 1]}");
          bundles.Remove(b);
          return null;
        }
      } };
      AndroidJava.register(new JavaStandIn("com.google.firebase.analytics.FirebaseAnalytics") { methods = {
        ["getInstance"] = a => analytics
      } });
    }
  }
}
