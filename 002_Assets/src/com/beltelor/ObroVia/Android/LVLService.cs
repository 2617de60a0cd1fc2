/*
 * Binds to the Android licensing service when the type is first used. Its check sends a fresh
 * random nonce and the package name to that service, and yields the response the service calls
 * back with. ServiceConnection holds the binding as a reactive value, switched between some and
 * none on the main thread as the service connects and disconnects. check uses the service right
 * away if it is bound; otherwise it subscribes and waits, spending the one timeout across both the
 * wait and the check.
 */
using System;
using System.Security.Cryptography;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Android.Bindings.android.app;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Threads;
using JetBrains.Annotations;
using UnityEngine;
using TimeoutException = com.beltelor.LORVARELLib.Data.TimeoutException;

namespace com.beltelor.ObroVia.Android {
  public static class LVLService {
    static readonly int BIND_AUTO_CREATE =
      Droid.javaClass("android.content.Context")
        .GetStatic<int>("BIND_AUTO_CREATE");

    static readonly IRxVal<Option<AndroidJavaObject>> lvlService;

    static readonly string packageName;
    static readonly string versionCode;

    /// <summary>
    /// Any exception during binding is logged and not rethrown, so type initialization still
    /// completes.
    /// </summary>
    static LVLService() {
      try {
        var activity = AndroidActivity.activity;
        packageName = AndroidActivity.packageName;
        versionCode = AndroidActivity.versionCode.ToString();

        Log.rdebug("Binding to LVL service.");
        var conn = new ServiceConnection();
        activity.java.c<bool>(
          "bindService", Droid.intent("com.android.vending.licensing.ILicensingService"),
          conn, BIND_AUTO_CREATE
        );
        lvlService = conn.service;
      } catch (Exception ex) {
        Log.error("Error while initializing LVL: " + ex);
      }
    }

    /// <summary>
    /// LVLChecker compares the nonce, package name, version code and response code held here
    /// against the same fields parsed out of signedData.
    /// </summary>
    public struct Response {
      // data for errors handling
      public readonly int responseCode;
      public readonly long nonce;
      public readonly string packageName;
      public readonly string versionCode;

      // the response includes a signed value
      public readonly string signedData;
      public readonly string signature;

      public Response(
        int responseCode, long nonce, string packageName, string versionCode,
        string signedData, string signature
      ) {
        this.responseCode = responseCode;
        this.nonce = nonce;
        this.packageName = packageName;
        this.versionCode = versionCode;
        this.signedData = signedData;
        this.signature = signature;
      }

      public override string ToString() {
        return $"responseCode: {responseCode}, nonce: {nonce}, packageName: {packageName}, " +
               $"versionCode: {versionCode}, signedData: {signedData}, signature: {signature}";
      }
    }

    /// <summary>
    /// Reads the binding once. If no service is bound yet the call waits for one through
    /// noServiceYet; otherwise it checks immediately.
    /// </summary>
    public static Future<Try<Response>> check(Duration timeout) {
      return lvlService.value.fold(
        () => noServiceYet(timeout), 
        s => check(s, timeout)
      );
    }

    static Future<Try<Response>> check(
      AndroidJavaObject service, Duration timeout
    ) {
      Log.rdebug("Checking with LVL service");

      // Eight random bytes become one 64-bit nonce. The listener copies it into the Response, and
      // LVLChecker later matches it against the signed nonce.
      var nonceBytes = new byte[8];
      using (var rng = new RNGCryptoServiceProvider()) rng.GetBytes(nonceBytes);
      long nonce = BitConverter.ToInt64(nonceBytes, 0);
      var listener = new ResultListener(nonce, timeout);
      var androidListener = Droid.javaObject("com.google.android.vending.licensing.ResultListener", listener);

      return Future<Try<Response>>.async(
        p => {
          // A Left duration from the listener's timeout is turned into a TimeoutException failure.
          listener.response.onComplete(e => p.complete(e.toTry(t => new TimeoutException(t, "Timed out"))));
          try {
            service.Call("checkLicense", nonce, packageName, androidListener);
          } catch (Exception ex) {
            // A failure of the Java call completes the promise with that exception.
            p.completeError(ex);
          }
        }
      );
    }

    static Future<Try<Response>> noServiceYet(Duration timeout) {
      if (Log.isDebug) 
        Log.rdebug($"Waiting for LVL service for {timeout}");
      var startTime = DateTime.Now;
      return Future<Try<Response>>.async(
        p => {
          // The variable is declared before it is assigned so that both callbacks below can
          // unsubscribe it.
          ISubscription subscription = null;
          subscription = lvlService.subscribe(
            opt => {
              foreach (var service in opt) {
                if (Log.isDebug)
                  Log.rdebug($"LVL service appeared @ {DateTime.Now}");

                // Only the remaining time goes to check. For example, with a 10 second timeout and
                // the service appearing after 3 seconds, the check gets 7 seconds.
                var elapsedTime = (DateTime.Now - startTime).toDuration();

                var checkFuture = check(service, timeout - elapsedTime);
                checkFuture.onComplete(
                  t => {
                    subscription.unsubscribe();
                    // Both this path and the delayed timeout use try-completion. Whichever
                    // finishes first sets the result, and the other is ignored.
                    p.tryComplete(t);
                  }
                );
              }
            }
          );
          // The timer always runs for the full timeout. It unsubscribes even if a check has
          // already completed the promise.
          ASync.WithDelay(timeout.seconds, () => {
            subscription.unsubscribe();
            p.tryCompleteError(
              new TimeoutException(timeout, "Couldn't get a hold of LVL service")
            );
          });
        }
      );
    }

    /// <summary>
    /// The Java side calls these methods by name through the proxy for
    /// android.content.ServiceConnection.
    /// </summary>
    public class ServiceConnection : JavaProxy {
      public IRxVal<Option<AndroidJavaObject>> service { get { return _service; } }
      readonly IRxRef<Option<AndroidJavaObject>> _service = RxRef.a(F.none<AndroidJavaObject>());
      
      public ServiceConnection() : base("android.content.ServiceConnection") { }

      public void onServiceConnected(
        AndroidJavaObject name, AndroidJavaObject service
      ) {
        lock (_service) {
          if (Log.isDebug) Log.rdebug($"ServiceConnection connected: {name}");

          // The raw binder is converted through the Stub's asInterface, and only that converted
          // object is published.
          var asInterface = Droid.csjo(
            Droid.javaClass("com.google.android.vending.licensing.ILicensingService$Stub"),
            "asInterface", service
          );
          // The value is set on the main thread rather than the calling thread, so subscribers
          // such as noServiceYet react there.
          OnMainThread.run(() => _service.value = F.some(asInterface));
        }
      }

      public void onServiceDisconnected(AndroidJavaObject name) {
        lock (_service) {
          if (Log.isDebug) Log.rdebug($"ServiceConnection disconnected: {name}");
          OnMainThread.run(() => _service.value = F.none<AndroidJavaObject>());
        }
      }

      /// <summary>
      /// Java calls to hashCode are answered with the C# hash code.
      /// </summary>
      public int hashCode() => GetHashCode();
    }

    /// <summary>
    /// A proxy for the licensing result listener. The response future completes with Right if
    /// verifyLicense arrives within the timeout, and otherwise with Left carrying the duration.
    /// </summary>
    public class ResultListener : JavaProxy {
      public Future<Either<Duration, Response>> response { get; }
      readonly Promise<Response> responsePromise;
      readonly long nonce;

      public ResultListener(long nonce, Duration timeout) : 
        base("com.google.android.vending.licensing.ILicenseResultListener") {
        this.nonce = nonce;

        var responseFuture = Future<Response>.async(out responsePromise);
        response = responseFuture.timeout(timeout);
      }

      [UsedImplicitly]
      public void verifyLicense(int responseCode, string signedData, string signature) {
        // Try-completion makes a callback that arrives after timing out, or a repeated one, change
        // nothing. The stored nonce and this app's package name and version code fill the
        // Response.
        OnMainThread.run(
          () => responsePromise.tryComplete(
            new Response(responseCode, nonce, packageName, versionCode, signedData, signature)
          )
        );
      }
    }
  }
}
