// Stand-in for the Google Analytics service: records each hit and logs it; nothing is sent.
using System.Collections.Generic;
using com.beltelor.LORVARELGame;
using UnityEngine;

namespace com.beltelor.GoogleAnalytics {
  public class RecordingClient : Client {
    public readonly List<string> hits = new List<string>();
    readonly string from;

    public RecordingClient(AnalyticsData data, string clientId) {
      from = $"{data.trackingIds} {data.appName} {data.appVersion} {clientId}";
    }

    void hit(string h) {
      hits.Add(h);
      Debug.Log($"Analytics [{from}]: {h}");
    }

    public void SessionStart() => hit("session start");
    public void SessionEnd() => hit("session end");

    public void Event(string category = null, string action = null, string label = null, int? value = null,
      IDictionary<IMetric, uint> metricValues = null, IDictionary<IDimension, string> dimensionValues = null) =>
      hit($"event {category} / {action} / {label}");

    public void AppView(string screenName) => hit("screen " + screenName);

    public void Item(string name, float? price = null, int? quantity = null, string code = null, string category = null,
      string currencyCode = null) => hit($"item {name} {price}");
  }
}
