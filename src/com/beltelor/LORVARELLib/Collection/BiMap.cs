using System.Collections;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Collection {
  /// <summary>A one to one map that is looked up both ways.</summary>
  public class BiMap<A, B> : IEnumerable<KeyValuePair<A, B>> {
    readonly Dictionary<A, B> forward = new Dictionary<A, B>();
    readonly Dictionary<B, A> backward = new Dictionary<B, A>();

    public void Add(A a, B b) {
      forward.Add(a, b);
      backward.Add(b, a);
    }

    public B this[A a] => forward[a];
    public IReadOnlyDictionary<B, A> reverse => backward;

    public IEnumerator<KeyValuePair<A, B>> GetEnumerator() { return forward.GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
  }
}
