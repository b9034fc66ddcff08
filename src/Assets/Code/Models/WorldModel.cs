/*
 * Holds a world's settings with a reactive locked flag. When its binding has an SKU, it also asks
 * TLPIAB for that SKU's store details.
 */
using Assets.Vendor.LORVARELGame.TLPIAB;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using OnePF;

namespace Assets.Code.Models {
    public class WorldModel {
        public readonly WorldBinding binding;
        public readonly Option<PurchaseInfo> purchaseInfo;
        public readonly RxRef<bool> locked;

        public WorldModel(WorldBinding binding, bool locked) {
            this.binding = binding;
            this.locked = RxRef.a(locked);
            // A null or empty SKU gives none; world 3's "world_3" gets a PurchaseInfo.
            purchaseInfo = string.IsNullOrEmpty(binding.sku) ? F.none<PurchaseInfo>() : F.some(new PurchaseInfo(binding.sku));
        }

        public class PurchaseInfo {
            public readonly string sku;
            public readonly IRxVal<Option<SkuDetails>> details;

            public PurchaseInfo(string sku) {
                this.sku = sku;
                details = TLPIAB.skuDetails(sku);
            }
        }
    }
}
