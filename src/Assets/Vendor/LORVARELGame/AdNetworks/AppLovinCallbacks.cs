/*
 * Holds one event handler that ignores its event string.
 */
using UnityEngine;

namespace Assets.Vendor.LORVARELGame.AdNetworks {
  class AppLovinCallbacks : MonoBehaviour {
    void onAppLovinEventReceived(string evt) { }
  }
}
