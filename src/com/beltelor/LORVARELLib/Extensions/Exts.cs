using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class Exts {
    public static Option<A> opt<A>(this bool condition, Fn<A> value) {
      return condition ? F.some(value()) : F.none<A>();
    }

    public static A orNull<A>(this Option<A> option) where A : class { return option.getOrElse(null); }

    public static Vector3 with3(
      this Vector3 v, Option<float> x = default(Option<float>), Option<float> y = default(Option<float>),
      Option<float> z = default(Option<float>)
    ) {
      return new Vector3(x.getOrElse(v.x), y.getOrElse(v.y), z.getOrElse(v.z));
    }
  }
}
