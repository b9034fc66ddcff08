using System.Linq;
using com.beltelor.LORVARELLib.Configuration;

namespace com.beltelor.LORVARELLib.ABTest {
  public class ABTestVariant {
    public readonly string name;
    public readonly float weight;

    public ABTestVariant(string name, float weight) {
      this.name = name;
      this.weight = weight;
    }
  }

  /// <summary>Variants from cfg's "variants" list of {name, weight}; each client gets one by weight.</summary>
  public class ABTest {
    readonly string name;
    readonly ABTestVariant[] variants;

    public ABTest(string name, ABTestVariant[] variants) {
      this.name = name;
      this.variants = variants;
    }

    public static ABTest fromConfig(string name, IConfig cfg) {
      return new ABTest(name, cfg.getSubConfigList("variants")
        .Select(v => new ABTestVariant(v.getString("name"), v.getFloat("weight"))).ToArray());
    }

    /// <summary>The same client gets the same variant on every run, so the hash is our own.</summary>
    public ABTestVariant getAssignedVariant(string clientId) {
      var hash = 2166136261u;
      foreach (var c in name + "/" + clientId) hash = (hash ^ c) * 16777619u;
      hash ^= hash >> 16;
      hash *= 0x85ebca6bu;
      hash ^= hash >> 13;
      var point = hash / 4294967296f * variants.Sum(v => v.weight);
      foreach (var variant in variants) {
        if (point < variant.weight) return variant;
        point -= variant.weight;
      }
      return variants.Last();
    }
  }
}
