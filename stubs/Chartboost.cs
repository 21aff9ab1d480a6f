// Stand-in for the Chartboost ad SDK: it prints what it is asked to do and raises its interstitial
// events; it shows no ad, grants nothing and reaches no network. The host closes an interstitial.
using System;

namespace Chartboost {
  public static class CBBinding {
    public static void init (string appId, string appSignature) { Console.WriteLine("Chartboost init " + appId); }
    public static void pause (bool paused) { Console.WriteLine("Chartboost pause " + paused); }
    public static void showInterstitial (string location) { CBManager.Show(location); }

    public static void destroy () {
      Console.WriteLine("Chartboost destroy");
      CBManager.interstitial = null;
    }
  }

  public static class CBManager {
    public static event Action<string> didShowInterstitialEvent;
    public static event Action<string> didDismissInterstitialEvent;

    /// <summary>
    /// The location of the interstitial that is up, or null.
    /// </summary>
    public static string interstitial { get; internal set; }

    internal static void Show (string location) {
      Console.WriteLine("Chartboost interstitial " + location);
      interstitial = location;
      if (didShowInterstitialEvent != null) {
        didShowInterstitialEvent(location);
      }
    }

    /// <summary>
    /// For the host: the player closes the interstitial that is up.
    /// </summary>
    public static void dismissInterstitial () {
      string location = interstitial;
      interstitial = null;
      if (location != null && didDismissInterstitialEvent != null) {
        didDismissInterstitialEvent(location);
      }
    }
  }
}
