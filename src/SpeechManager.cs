using UnityEngine;

/// <summary>
/// Plays the voice clip that cheers a win.
/// </summary>
public class SpeechManager : MonoBehaviour {
  public AudioClip amazingMusic;

  public static SpeechManager singleton;
  private void Awake() {
    if (singleton == null) {
      singleton = this;
    }
  }

  public void PlayAmazingMusic() {
    audio.PlayOneShot(amazingMusic);
  }
}
