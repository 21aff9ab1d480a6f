/*
 * Checks the scene's ad flow through what the ad stubs print and record: setup with the slots
 * credentials, pausing on OnApplicationPause, destroying on unload, and interstitials after losing
 * spins at spaced times. While an interstitial is up, the background and sprite stop and a tap
 * does not stop the reels.
 */
using Chartboost;
using UnityEngine;
using Xunit;

public class AdTests : SceneTest {
  [Fact]
  public void AdsStartWithTheSlotsCredentialsPauseAndStop () {
    Assert.Contains("Chartboost init YOUR_CHARTBOOST_APP_ID_SLOTS", output.ToString());
    Assert.Contains("Vungle init", output.ToString());
    Do("AdManager OnApplicationPause true");
    Assert.Contains("Chartboost pause True", output.ToString());

    AdManager ads = AdManager.singleton;
    Host.Unload();
    Assert.Contains("Chartboost destroy", output.ToString());
    // The manager from the unloaded scene must not react to a later interstitial, so its lockInput
    // stays false.
    CBBinding.showInterstitial("interstitial");
    Assert.False(ads.lockInput);
    CBManager.dismissInterstitial();
  }

  [Fact]
  public void LosingSpinsShowAnInterstitialAfter20SecondsThen70Apart () {
    Material background = GameObject.Find("Background").GetComponent<BackgroundManager>().backgroundMat;
    tk2dSpriteAnimator sprite = GameObject.Find("Sprite").GetComponent<tk2dSpriteAnimator>();
    ForceLoss();
    QuickSpin();
    Assert.Contains("Loser -- time for an ad", output.ToString());
    Assert.True(machine.timedInputLock);
    Assert.Null(CBManager.interstitial);

    // The first loss came too early for an ad; after 20 seconds the next loss brings one up.
    Do("wait 20");
    QuickSpin();
    Assert.NotNull(CBManager.interstitial);
    Vector2 offset = background.mainTextureOffset;
    Do("wait 2");
    Assert.Equal(offset, background.mainTextureOffset);
    Assert.True(sprite.Paused);
    Do("SlotMachine SpinButton");
    Do("click");
    Assert.True(machine.reels[0].spinning);

    Do("closead");
    Assert.False(sprite.Paused);
    Do("click");
    Assert.False(machine.reels[0].spinning);
    Do("wait 13");
    Assert.Null(CBManager.interstitial);

    // The 2, 13 and 56 seconds waited since the ad came up make just over 71, past the 70-second
    // gap that the test's name gives.
    Do("wait 56");
    QuickSpin();
    Assert.NotNull(CBManager.interstitial);
  }
}
