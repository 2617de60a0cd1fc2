// Stand-in for the Google Analytics client that sends hits to the GA collection server: records
// every hit instead, in order.
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;

namespace GoogleAnalytics {
  public class RecordingGAClient : IGAClient {
    public readonly List<GAHit> hits = new List<GAHit>();

    public void Event(GAEvent data) => hits.Add(data);
    public void AppView(GAAppView data) => hits.Add(data);
    public void Item(GAItem data) => hits.Add(data);
    public void Timing(GATiming data) => hits.Add(data);
  }
}
