using UnityEngine;

/// <summary>
/// Plays one-off sounds, such as the level-up, on the audio manager object's AudioSource.
/// </summary>
public class AudioManager : MonoBehaviour {
  public static AudioManager Singleton;

  private void Awake() {
    if (Singleton == null) {
      Singleton = this;
    }
  }

  public void Play(AudioClip clip) {
    audio.PlayOneShot(clip);
  }
}
