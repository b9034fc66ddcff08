/*
 * Wraps an A/B test in the variant assigned to the game's analytics client id. It reports views
 * and actions as analytics events that carry "AB " plus the test name, the variant name, and "AB
 * View" or the given action. A config flag can turn the reporting off.
 */
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.Extensions;
using com.beltelor.LORVARELLib.ABTest;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.Extensions {
  class ABTestWithGA {
    readonly string name;
    public readonly ABTestVariant variant;
    readonly bool useAnalytics;

    public ABTestWithGA(string name, ABTestVariant variant, bool useAnalytics) {
      this.name = name;
      this.variant = variant;
      this.useAnalytics = useAnalytics;
    }

    /// <summary>
    /// analytics-name changes only the reported name, because the test itself is still read under
    /// name. use-analytics is true when it is missing.
    /// </summary>
    public static ABTestWithGA a(string name, IConfig cfg) {
      return new ABTestWithGA(
        cfg.optString("analytics-name").getOrElse(name),
        ABTest.fromConfig(name, cfg).getAssignedVariant(LORVARELGame.analyticsClientId),
        cfg.optBool("use-analytics").getOrElse(true)
      );
    }

    public void registerView() {
      if (useAnalytics) 
        LORVARELGame.instance.analytics.Event(
          $"AB {name}", variant.name, "AB View"
        );
    }

    public void registerAction(string action) {
      if (useAnalytics)
        LORVARELGame.instance.analytics.Event($"AB {name}", variant.name, action);
    }
  }
}
