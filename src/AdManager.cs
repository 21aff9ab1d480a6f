/*
 * Sets up the ad services when the object is enabled, shows interstitials on a cooldown, and plays
 * video ads on request. Interstitial show and dismiss events toggle lockInput, which other
 * components poll through InputLockedFromInterstitial to ignore taps and pause animations.
 * OnEnable and OnDisable are paired: event handlers added in Init are removed and the interstitial
 * service is torn down on disable. The first AdManager to wake becomes the shared instance that
 * the other scripts call.
 */
using UnityEngine;
using Chartboost;

public class AdManager : MonoBehaviour {
  public static AdManager singleton;

  private void Awake() {
    if (singleton == null)
    {
        singleton = this;
    }
  }

  bool doPlayhaven;
  bool doChartboost = true;

  /// <summary>
  /// Cooldown in seconds between interstitials. It starts at 20 and becomes 70 once the first
  /// interstitial is shown.
  /// </summary>
  float refractoryPeriod = 20f;
  const float midGameRefractoryPeriod = 70f;

  float lastTimeInterstitial;

  bool doVungle = true;

  private void OnEnable () {
    Init();
  }

  private void Init () {
    if (doChartboost) {
      Debug.Log("Chartboost init");

      CBManager.didDismissInterstitialEvent += DidDismissInterstitialEvent;
      CBManager.didShowInterstitialEvent += DidOpenInterstitialEvent;

      // The loaded scene's name picks which set of app credentials is passed to the interstitial
      // service; every scene other than the slots scene uses the second set.
      if (Application.loadedLevelName == "SlotsGame2D") {
        CBBinding.init("YOUR_CHARTBOOST_APP_ID_SLOTS",
                      "YOUR_CHARTBOOST_APP_SIGNATURE_SLOTS");
      } else {
        //Blackjack
        CBBinding.init("YOUR_CHARTBOOST_APP_ID_BLACKJACK",
                      "YOUR_CHARTBOOST_APP_SIGNATURE_BLACKJACK");
      }
    }

    if (doVungle) {
      Debug.Log("Vungle init");

      VungleAndroid.init("YOUR_VUNGLE_APP_ID");
    }
  }

  public void ShowInterstitial () {
    // lastTimeInterstitial starts at 0 and Time.time counts from startup, so the first ad waits 20
    // seconds. For example, a request at 15 is refused with 5 seconds left, one at 25 is shown,
    // and the next one is allowed from 95.
    if (Time.time - lastTimeInterstitial < refractoryPeriod) {
      Debug.Log("Sorry, no ad shown because its been too soon. Wait this many more seconds: " + (refractoryPeriod - (Time.time - lastTimeInterstitial)));
      return;
    }

    lastTimeInterstitial = Time.time;
    refractoryPeriod = midGameRefractoryPeriod;

    if (doPlayhaven) {
      Debug.Log("Show Playhaven Interstitial!");
      PlayHavenContentRequester phcr = GetComponent<PlayHavenContentRequester>();
      phcr.placement = "ad";
      phcr.Request();
    }

    if (doChartboost) {
      Debug.Log("Show Chartboost Interstitial!");
      CBBinding.showInterstitial("interstitial");
    }
  }

  public void ShowVideoAd () {
    if (doVungle) {
      Debug.Log("Showing Vungle Non-Incentivized Video Ad");
      VungleAndroid.displayAdvert();
    }
  }

  public bool lockInput;

  void DidDismissInterstitialEvent (string location) {
    lockInput = false;
  }

  void DidOpenInterstitialEvent (string location) {
    lockInput = true;
  }

  public bool InputLockedFromInterstitial () {
    return lockInput;
  }

  private void OnApplicationPause (bool paused) {
    if (doChartboost) {
      CBBinding.pause(paused);
    }
  }

  /// <summary>
  /// Unsubscribing here matches the subscriptions made in Init, so a disable and re-enable does not
  /// attach the handlers twice.
  /// </summary>
  private void OnDisable () {
    if (doChartboost) {
      CBManager.didDismissInterstitialEvent -= DidDismissInterstitialEvent;

      CBManager.didShowInterstitialEvent -= DidOpenInterstitialEvent;

      CBBinding.destroy();
    }
  }
}
