using com.beltelor.LORVARELLib.Logger.Reporting;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.crash {
  /// <summary>Firebase Crash reporting on the Java side.</summary>
  public class FirebaseCrash {
    readonly AndroidJavaClass klass = Droid.javaClass("com.google.firebase.crash.FirebaseCrash");

    /// <summary>Reports each error as a Java exception carrying its message and backtrace.</summary>
    public ErrorReporter.OnError createOnError() =>
      err => klass.CallStatic("report", Droid.javaObject("java.lang.Exception", err.ToString()));
  }
}
