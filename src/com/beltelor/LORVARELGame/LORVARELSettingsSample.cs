/*
 * Fixed app settings, including three config URLs and analytics data built from the app name and
 * version.
 */
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame {
  public static class LORVARELSettingsSample {
    public static readonly bool portrait = true;
    public static readonly bool androidUseStableLayout = false;
    public static readonly bool LORVARELGameAutoSetup = false;
    public static readonly int screenTimeout = -1;

    public static readonly string appName = "Slice the Cheese";

    /// <summary>
    /// Each index is shifted by one, so index 0 gives host 1.
    /// </summary>
    public static readonly string[] configurationUrls =
      F.arrayFill(3, idx => $"http://{idx + 1}.config.example/configs/fun-kid-racing.json");

    /// <summary>
    /// Static fields initialize in textual order, so appName must stay declared above this.
    /// </summary>
    public static readonly Option<AnalyticsData> analytics = F.some(
      new AnalyticsData(
        trackingIds: "UA-00000000-0",
        appName: appName,
        appVersion: LORVARELGame.appVersion
      )
    );
  }
}
