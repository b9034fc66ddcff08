/*
 * Pairs each AdNetwork value with a lowercase string identifier in a two-way map. It also adds a
 * name() extension that looks up a network's string.
 */
using com.beltelor.LORVARELLib.Collection;

namespace com.beltelor.LORVARELGame.AdNetworks {
  public static class AdNetworkNames {
    /// <summary>
    /// Both sides act as keys in a two-way map, so each string must stay as unique as each enum
    /// value.
    /// </summary>
    public static readonly BiMap<AdNetwork, string> map = new BiMap<AdNetwork, string> {
      {AdNetwork.AdBuddiz, "adbuddiz"},
      {AdNetwork.AdColony, "adcolony"},
      {AdNetwork.AdMob, "admob"},
      {AdNetwork.Applifier, "applifier"},
      {AdNetwork.AppLovin, "applovin"},
      {AdNetwork.Chartboost, "chartboost"},
      {AdNetwork.iAd, "iad"},
      {AdNetwork.InMobi, "inmobi"},
      {AdNetwork.RevMob, "revmob"},
      {AdNetwork.Vungle, "vungle"},
      {AdNetwork.AirPush, "airpush"},
      {AdNetwork.MoPub, "mopub"},
      {AdNetwork.StartApp, "startapp"},
      {AdNetwork.Supersonic, "supersonic"},
      {AdNetwork.Leadbolt, "leadbolt"},
      {AdNetwork.LeadboltDirect, "leadbolt-direct"},
      {AdNetwork.Smaato, "smaato"},
      {AdNetwork.Batch, "batch"},
      {AdNetwork.SuperAwesome, "superawesome"}
    };

    /// <summary>
    /// Reads the forward side of the map, so AdNetwork.LeadboltDirect.name() returns
    /// "leadbolt-direct".
    /// </summary>
    public static string name(this AdNetwork network) {
      return map[network];
    }
  }
}
