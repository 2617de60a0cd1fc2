// Stand-in for the store's licensing service on the device and its server (Java side, reached
// through the AndroidJNI registry): android.content.Context/Intent as the code calls them, the
// activity's bindService, the licensing service (com.android.vending.licensing.ILicensingService,
// com.google.android.vending.licensing.ILicensingService$Stub) and its result listener. It
// always refuses: every checkLicense is answered NOT_LICENSED, signed with the server's key.
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace LicensingService {
  public static class LicensingServer {
    public const string SERVICE = "com.android.vending.licensing.ILicensingService";
    public const int NOT_LICENSED = 1;

    /// <summary>
    /// The server's signing key, the pair of the publisher's public key. By default a pair that
    /// nobody else holds, so no app key verifies its replies; a test may set a pair it owns.
    /// </summary>
    public static RSA signingKey = RSA.Create(2048);
    public static string userId = "licensing-stand-in-user";

    [ModuleInitializer]
    internal static void register() {
      registerIfAbsent(new JavaStandIn("android.content.Context") { fields = { ["BIND_AUTO_CREATE"] = 1 } });
      registerIfAbsent(new JavaStandIn("android.content.Intent") {
        construct = args => new JavaStandIn("android.content.Intent") { methods = { ["getAction"] = a => args[0] } }
      });

      var service = new JavaStandIn(SERVICE) { methods = { ["checkLicense"] = checkLicense } };
      AndroidJava.currentActivity.methods["bindService"] = a => {
        if ((string) ((JavaStandIn) a[0]).call("getAction", new object[0]) != SERVICE) return false;
        var name = new JavaStandIn("android.content.ComponentName");
        ((AndroidJavaProxy) a[1]).Invoke("onServiceConnected", new object[] { name, service });
        return true;
      };
      AndroidJava.register(new JavaStandIn("com.google.android.vending.licensing.ILicensingService$Stub") { methods = { ["asInterface"] = a => a[0] } });
      AndroidJava.register(new JavaStandIn("com.google.android.vending.licensing.ResultListener") {
        construct = args => new JavaStandIn("com.google.android.vending.licensing.ResultListener") { methods = {
          ["verifyLicense"] = a => ((AndroidJavaProxy) args[0]).Invoke("verifyLicense", a)
        } }
      });
    }

    static void registerIfAbsent(JavaStandIn klass) {
      if (!AndroidJava.classes.ContainsKey(klass.className)) AndroidJava.register(klass);
    }

    // checkLicense(nonce, packageName, listener): answers "code|nonce|package|versionCode|userId|timestamp".
    static object checkLicense(object[] a) {
      var signedData =
        $"{NOT_LICENSED}|{a[0]}|{a[1]}|{AndroidJava.versionCode}|{userId}|{DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()}";
      var signature = signingKey.SignData(
        Encoding.UTF8.GetBytes(signedData), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1
      );
      ((JavaStandIn) a[2]).call("verifyLicense", new object[] { NOT_LICENSED, signedData, Convert.ToBase64String(signature) });
      return null;
    }
  }
}
