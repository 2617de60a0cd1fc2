/*
 * Runs a license check through LVLService and reduces it to an optional message: none means the
 * license passed, and some carries the reason it failed. The signed text is first verified with a
 * 2048-bit PKCS#1 v1.5 signature and the given public key. It is then parsed, and its fields are
 * compared with those the service reported next to it. Service errors, bad signatures and
 * mismatches all complete the future successfully with a message, never with a failure.
 */
using System;
using System.Text;
using com.beltelor.Cryptography;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using Either_ = com.beltelor.LORVARELLib.Functional.Either;
using F_ = com.beltelor.LORVARELLib.Functional.F;
using Future_ = com.beltelor.LORVARELLib.Concurrent.Future;

namespace com.beltelor.ObroVia.Android {
  public static class LVLChecker {
    /// <summary>
    /// The key is Base64-decoded here, so a malformed string throws before any check starts instead
    /// of producing a message.
    /// </summary>
    public static Future<Option<string>> check(Duration timeout, string base64PublicKey) {
      return check(timeout, Convert.FromBase64String(base64PublicKey));
    }

    public static Future<Option<string>> check(Duration timeout, byte[] publicKey) {
      Fn<string, Future<Option<string>>> failedFuture =
        msg => Future_.successful(msg.some());

      return LVLService.check(timeout).flatMap(
        responseTry => responseTry.fold(
          response => {
            // The signature covers the UTF-8 bytes of the signed text exactly as received. That is
            // why verification comes before parsing.
            var x = Encoding.UTF8.GetBytes(response.signedData);
            var sig = Convert.FromBase64String(response.signature);

            var result = CryptUtil.VerifySignature_2048_Bit_PKCS1_v1_5(
              x, sig, publicKey
            );

            if (!result) return failedFuture("Cannot validate server response!");

            // A parse error message is returned as the failure. Otherwise the field comparison
            // decides: no mismatch gives none, and a mismatch gives its message.
            return ResponseData.parse(response.signedData).fold(
              failedFuture,
              rd => {
                var maybeInvalid = check(response, rd);
                return maybeInvalid.fold(
                  () => Future_.successful(F.none<string>()),
                  failedFuture
                );
              }
            );
          },
          ex => failedFuture(ex.ToString())
        )
      );
    }

    /// <summary>
    /// Compares the service-reported values with those parsed from the signed text and returns the
    /// first mismatch, with both structures appended. The order of the checks only decides which
    /// message is reported.
    /// </summary>
    static Option<string> check(
      LVLService.Response response, ResponseData parsedData
    ) {
      Fn<string, Option<string>> err = 
        prefix => F.some(prefix + $": [response={response}] [parsed={parsedData}]");

      if (response.responseCode != parsedData.responseCode)
        return err("Response codes don't match");
      if (response.nonce != parsedData.nonce)
        return err("Nonce doesn't match");
      if (response.packageName != parsedData.packageName)
        return err("Package name doesn't match");
      if (response.versionCode != parsedData.versionCode)
        return err("Version code doesn't match");
      if (string.IsNullOrEmpty(parsedData.userId))
        return err("User ID is empty");
      // Only code 0 passes. A response whose fields all match but whose code is 1 still yields
      // "Bad response code".
      if (parsedData.responseCode != 0)
        return err("Bad response code");

      return F_.none<string>();
    }

    #pragma warning disable CS0169
    #pragma warning disable 0649
    struct ResponseData {
      public readonly int responseCode;
      public readonly long nonce;
      public readonly long timestamp;
      public readonly string packageName;
      public readonly string versionCode;
      public readonly string userId;
      public readonly string extra;

      public ResponseData(
        int responseCode, long nonce, long timestamp, string packageName, 
        string versionCode, string userId, string extra
      ) {
        this.responseCode = responseCode;
        this.nonce = nonce;
        this.timestamp = timestamp;
        this.packageName = packageName;
        this.versionCode = versionCode;
        this.userId = userId;
        this.extra = extra;
      }

      public override string ToString() {
        return $"responseCode: {responseCode}, nonce: {nonce}, "
             + $"timestamp: {timestamp}, packageName: {packageName}, "
             + $"versionCode: {versionCode}, userId: {userId}, extra: {extra}";
      }

      /// <summary>
      /// The signed text has at least six pipe-separated fields, optionally followed by a colon and
      /// extra data. For example, "0|42|app|7|u1|1000:x=1" gives response code 0, nonce 42, package
      /// app, version 7, user u1, timestamp 1000 and extra "x=1".
      /// </summary>
      public static Either<string, ResponseData> parse(string signedData) {
        // data:[EXTRA_DATA] is optional.
        var parts = signedData.Split(new[] {':'}, 2);
        var rest = parts[0];
        var extraData = parts.get(1).getOrElse("");

        var fields = rest.Split('|');
        // Fields beyond the sixth are ignored, and fewer than six return Left.
        if (fields.Length < 6) return F_.left<string, ResponseData>("Wrong number of fields.");

        var responseCodeE = fields[0].parseInt();
        var nonceE = fields[1].parseLong();
        var packageName = fields[2];
        var versionCode = fields[3];
        var userId = fields[4];
        var timestampE = fields[5].parseLong();

        // The three numeric parses are chained in the order response code, nonce, timestamp. The
        // first one that is Left becomes the result.
        return responseCodeE.flatMapRight(
          responseCode => nonceE.flatMapRight(
            nonce => timestampE.mapRight(
              timestamp => new ResponseData(
                responseCode, nonce, timestamp,
                packageName, versionCode, userId, extraData
              )
            )
          )
        );
      }
    }
    #pragma warning restore CS0169
    #pragma warning restore 0649
  }
}
