/*
 * Wraps another analytics client and forwards every event, app view, item and timing hit to it
 * unchanged. On Android, the install referrer is read once when the type loads and parsed from its
 * query string. When a referrer is present it is attached to the wrapped client as the default.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace com.beltelor.ObroVia.Analytics {
  public class CyteRoGAClient : IGAClient {
    public static readonly Option<GAReferrer> referrer =
      (Application.platform == RuntimePlatform.Android).opt(F.unit)
      .flatMap(_ => AndroidActivity.installReferrer).map(GAReferrer.fromQueryString);

    protected IGAClient client { get; }

    public CyteRoGAClient(IGAClient client) {
      // Because referrer is an Option, this body runs at most once; with no referrer, the passed
      // client is stored as is.
      foreach (var r in referrer) {
        if (Log.isDebug) Log.rdebug($"Wrapping analytics into default referrer: {r}");
        client = client.withDefaultReferrer(r);
      }
      this.client = client;
    }

    public void Event(GAEvent data) => client.Event(data);
    public void AppView(GAAppView data) => client.AppView(data);
    public void Item(GAItem data) => client.Item(data);
    public void Timing(GATiming data) => client.Timing(data);
  }
}
