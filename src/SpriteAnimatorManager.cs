/*
 * Pauses the sprite animation while an interstitial is showing and resumes it otherwise, checked
 * every frame.
 */
using UnityEngine;

public class SpriteAnimatorManager : MonoBehaviour {
  public tk2dSpriteAnimator spa;

  void Update () {
    if (AdManager.singleton.InputLockedFromInterstitial()) {
      spa.Pause();
    } else {
      spa.Resume();
    }
  }
}
