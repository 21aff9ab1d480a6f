/*
 * Pairs a sound clip with a volume; Load sets every volume to 1.
 */
using UnityEngine;

[System.Serializable]
public class AudioInfo {
  public AudioClip audioClip;
  public float audioVolume;
}
