/*
 * Republishes each collider Unity reports entering this object's 2D trigger on the triggerEnter
 * subject.
 */
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  class Trigger2D : MonoBehaviour {
    public readonly Subject<Collider2D> triggerEnter = new Subject<Collider2D>();

    internal void OnTriggerEnter2D(Collider2D collision) {
      triggerEnter.push(collision);
    }
  }
}
