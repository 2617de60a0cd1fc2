// Stand-in for the Google Analytics client that sends hits to the GA collection server: records
// every hit instead, in order, and logs it.
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using UnityEngine;

namespace GoogleAnalytics {
  public class RecordingGAClient : IGAClient {
    public readonly List<GAHit> hits = new List<GAHit>();

    void record(GAHit hit) {
      hits.Add(hit);
      Debug.Log($"GA hit: {hit}");
    }

    public void Event(GAEvent data) => record(data);
    public void AppView(GAAppView data) => record(data);
    public void Item(GAItem data) => record(data);
    public void Timing(GATiming data) => record(data);
  }
}
