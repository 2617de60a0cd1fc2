// Stand-in for the Firebase Crash SDK on the Java side (com.google.firebase.crash.FirebaseCrash,
// and the java.lang.Exception it is handed): records the message of every reported exception.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Firebase {
  public static class FirebaseCrashStandIn {
    public static readonly List<string> reports = new List<string>();

    [ModuleInitializer]
    internal static void register() {
      AndroidJava.register(new JavaStandIn("java.lang.Exception") { construct = a => {
        var message = (string) a[0];
        return new JavaStandIn("java.lang.Exception") { methods = { ["getMessage"] = b => message } };
      } });
      AndroidJava.register(new JavaStandIn("com.google.firebase.crash.FirebaseCrash") { methods = {
        ["report"] = a => { reports.Add((string) ((JavaStandIn) a[0]).call("getMessage", new object[0])); return null; }
      } });
    }
  }
}
