using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Logger.Reporting {
  public static class SentryAPI {
    public delegate void AddFn(string key, string value);

    public struct ApiKeys {
      public readonly string publicKey, secretKey;

      public ApiKeys(string publicKey, string secretKey) {
        this.publicKey = publicKey;
        this.secretKey = secretKey;
      }
    }

    public struct Dsn {
      public readonly Url reportingUrl;
      public readonly ApiKeys keys;

      public Dsn(Url reportingUrl, ApiKeys keys) {
        this.reportingUrl = reportingUrl;
        this.keys = keys;
      }

      /// <summary>scheme://public:secret@host[/path]/project → None when it is not of that form.</summary>
      public static Option<Dsn> fromDsnString(string dsn) {
        if (!Uri.TryCreate(dsn, UriKind.Absolute, out var uri) || uri.Host.Length == 0) return F.none<Dsn>();
        var user = uri.UserInfo.Split(':');
        var path = uri.AbsolutePath.TrimEnd('/');
        var slash = path.LastIndexOf('/');
        if (user.Length != 2 || user[0].Length == 0 || slash < 0 || slash == path.Length - 1) return F.none<Dsn>();
        return F.some(new Dsn(
          new Url($"{uri.Scheme}://{uri.Authority}{path.Substring(0, slash)}/api/{path.Substring(slash + 1)}/store/"),
          new ApiKeys(Uri.UnescapeDataString(user[0]), Uri.UnescapeDataString(user[1]))
        ));
      }
    }

    public struct ExtraData {
      public readonly Act<AddFn> addTags, addExtras;

      public ExtraData(Act<AddFn> addTags, Act<AddFn> addExtras) {
        this.addTags = addTags;
        this.addExtras = addExtras;
      }
    }

    public struct UserInterface {
      public struct Id {
        public readonly string id;
        public Id(string id) { this.id = id; }
      }

      public struct IpAddress {
        public readonly string address;
        public IpAddress(string address) { this.address = address; }
      }

      public readonly These<Id, IpAddress> idOrIp;
      public readonly Option<string> email, username;
      public readonly IReadOnlyDictionary<string, string> extras;

      public UserInterface(
        These<Id, IpAddress> idOrIp, Option<string> email, Option<string> username,
        IReadOnlyDictionary<string, string> extras
      ) {
        this.idOrIp = idOrIp;
        this.email = email;
        this.username = username;
        this.extras = extras;
      }
    }

    public struct SendOnErrorData {
      public readonly string loggerName;
      public readonly ErrorReporter.AppInfo appInfo;
      public readonly ExtraData extraData;
      public readonly Option<UserInterface> userOpt;

      public SendOnErrorData(
        string loggerName, ErrorReporter.AppInfo appInfo, ExtraData extraData, Option<UserInterface> userOpt
      ) {
        this.loggerName = loggerName;
        this.appInfo = appInfo;
        this.extraData = extraData;
        this.userOpt = userOpt;
      }
    }

    /// <summary>Only logs the report that would be sent to the DSN.</summary>
    public static ErrorReporter.OnError createLogOnError(SendOnErrorData data, Dsn dsn) =>
      err => Log.info($"Would send error report to {dsn.reportingUrl}: {message(data, err)}");

    static readonly HttpClient client = new HttpClient();

    /// <summary>POSTs each report to reportingUrl; with onlyUnique an error already sent is not sent again.</summary>
    public static ErrorReporter.OnError createSendOnError(
      SendOnErrorData data, Url reportingUrl, ApiKeys keys, bool onlyUnique
    ) {
      var sent = new HashSet<string>();
      return async err => {
        if (onlyUnique && !sent.Add($"{err.errorType}|{err.message}|{err.backtrace}")) return;
        var request = new HttpRequestMessage(HttpMethod.Post, reportingUrl.url) {
          Content = new StringContent(message(data, err), Encoding.UTF8, "application/json")
        };
        request.Headers.TryAddWithoutValidation(
          "X-Sentry-Auth",
          $"Sentry sentry_version=7, sentry_client=LORVARELLib/1.0, " +
          $"sentry_timestamp={DateTimeOffset.UtcNow.ToUnixTimeSeconds()}, " +
          $"sentry_key={keys.publicKey}, sentry_secret={keys.secretKey}"
        );
        try {
          var response = await client.SendAsync(request);
          if (!response.IsSuccessStatusCode)
            Log.warn($"Error report to {reportingUrl} failed: HTTP {(int) response.StatusCode}");
        }
        catch (Exception e) {
          Log.warn($"Error report to {reportingUrl} failed: {e.Message}");
        }
      };
    }

    static string message(SendOnErrorData data, ErrorReporter.ErrorData err) {
      var tags = new Dictionary<string, string>();
      var extras = new Dictionary<string, string> { ["backtrace"] = err.backtrace };
      data.extraData.addTags((k, v) => tags[k] = v);
      data.extraData.addExtras((k, v) => extras[k] = v);
      var json = new Dictionary<string, object> {
        ["event_id"] = Guid.NewGuid().ToString("N"),
        ["timestamp"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss"),
        ["level"] = err.errorType == LogType.Exception ? "fatal" : "error",
        ["logger"] = data.loggerName,
        ["platform"] = "csharp",
        ["message"] = err.message,
        ["release"] = data.appInfo.productVersion,
        ["tags"] = tags,
        ["extra"] = extras
      };
      foreach (var user in data.userOpt) {
        var u = new Dictionary<string, string>();
        foreach (var kv in user.extras) u[kv.Key] = kv.Value;
        foreach (var id in user.idOrIp.thisValue) u["id"] = id.id;
        foreach (var ip in user.idOrIp.thatValue) u["ip_address"] = ip.address;
        foreach (var email in user.email) u["email"] = email;
        foreach (var username in user.username) u["username"] = username;
        json["user"] = u;
      }
      return JsonSerializer.Serialize(json);
    }
  }
}
