// Stand-ins for the billing plug-in (TLPIAB, with OnePF's SkuDetails) and Google Play's licence
// check. Nothing is paid here: a SKU reads purchased only after a test's own markPurchased call, prices
// are the store's data that the host gives, and the licence check always refuses.
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using OnePF;

namespace OnePF {
  public class SkuDetails {
    public string Price { get; }
    public SkuDetails(string price) { Price = price; }
  }
}

namespace Assets.Vendor.LORVARELGame.TLPIAB {
  public class SkuQuery {
    public readonly bool isPurchased;
    public SkuQuery(bool isPurchased) { this.isPurchased = isPurchased; }
  }

  public static class TLPIAB {
    /// <summary>Host-set: whether this device's store supports billing.</summary>
    public static bool supported = true;
    static readonly Dictionary<string, RxRef<bool>> purchased = new Dictionary<string, RxRef<bool>>();
    static readonly Dictionary<string, RxRef<Option<SkuDetails>>> details = new Dictionary<string, RxRef<Option<SkuDetails>>>();
    public static Future<bool> billingSupported { get; private set; } = Future.successful(false);

    public static void init(string publicKey, string[] skus) { billingSupported = Future.successful(supported); }
    public static IRxVal<bool> purchaseState(string sku) => of(purchased, sku, false);
    public static Future<SkuQuery> querySKU(string sku) => Future.successful(new SkuQuery(of(purchased, sku, false).value));
    public static IRxVal<Option<SkuDetails>> skuDetails(string sku) => of(details, sku, F.none<SkuDetails>());
    public static void setPrice(string sku, string price) => of(details, sku, F.none<SkuDetails>()).value = F.some(new SkuDetails(price));
    public static void markPurchased(string sku, bool isPurchased = true) => of(purchased, sku, false).value = isPurchased;

    static RxRef<A> of<A>(Dictionary<string, RxRef<A>> refs, string sku, A initial) {
      if (!refs.TryGetValue(sku, out var r)) refs[sku] = r = RxRef.a(initial);
      return r;
    }
  }
}

namespace LVL {
  public static class LicenseChecker {
    public static Future<bool> isLicensed(string publicKey, float timeoutS) => Future.successful(false);
  }
}
