using System.Collections;
using Assets.Vendor.LORVARELGame.LORVARELAds;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using LVL;
using UnityEngine;

namespace com.beltelor.LORVARELGame {
  public class AnalyticsData {
    public readonly string trackingIds, appName, appVersion;

    public AnalyticsData(string trackingIds, string appName, string appVersion) {
      this.trackingIds = trackingIds;
      this.appName = appName;
      this.appVersion = appVersion;
    }
  }

  /// <summary>
  /// The game library: made once by the start. Fetches and parses the configuration, then makes
  /// the billing data and the ads as the configuration says.
  /// </summary>
  public class LORVARELGame : MonoBehaviour {
    public delegate Future<bool> ShowIncentivizedAd();

    public const string appVersion = "1.0";
    /// <summary>Tried in order; the first that answers is used. A host may point them elsewhere.</summary>
    public static string[] configurationUrls = LORVARELSettingsSample.configurationUrls;
    public static LORVARELGame instance;
    public static string analyticsClientId => SystemInfo.deviceUniqueIdentifier;

    readonly FutureImpl<LORVARELConfig> _configuration = new FutureImpl<LORVARELConfig>();
    readonly FutureImpl<LORVARELAds> _ads = new FutureImpl<LORVARELAds>();
    public Future<LORVARELConfig> configuration => _configuration;
    public Future<LORVARELAds> ads => _ads;
    public Client analytics { get; private set; }

    void Awake() {
      instance = this;
      analytics = LORVARELSettingsSample.analytics
        .map(data => (Client) new RecordingClient(data, analyticsClientId)).getOrElse(new ClientNoOpImpl());
      StartCoroutine(fetchConfiguration());
    }

    IEnumerator fetchConfiguration() {
      foreach (var url in configurationUrls) {
        var www = new WWW(url);
        yield return www;
        if (www.error != null) {
          Log.warn($"Can't fetch configuration from {url}: {www.error}");
          continue;
        }
        var config = new LORVARELConfig(new JsonConfig(www.text));
        _configuration.completeSuccess(config);
        setup(config);
        yield break;
      }
      Log.error("No configuration URL answered");
    }

    void setup(LORVARELConfig config) {
      var iap = config.iap.map(t => new IAPData(t._1, t._2));
      if (config.adsEnabledWhen is AdsEnabledWhen.IfNotPurchased)
        iap.map(d => d.noAdsPurchasedOnStart).getOrElse(Future.successful(false))
          .onSuccess(purchased => { if (!purchased) makeAds(config); });
      else if (config.adsEnabledWhen is AdsEnabledWhen.Unlicensed unlicensed)
        LicenseChecker.isLicensed(unlicensed.androidPublicKey, unlicensed.timeoutS)
          .onSuccess(licensed => { if (!licensed) makeAds(config); });
    }

    void makeAds(LORVARELConfig config) { _ads.completeSuccess(new LORVARELAds(config, this)); }
  }
}
