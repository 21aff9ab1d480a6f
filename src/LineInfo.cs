using UnityEngine;

/// <summary>
/// A pay line: lineNumbers are its five indices into the face icons, one per reel.
/// </summary>
[System.Serializable]
public class LineInfo {
  public GameObject lineParent;
  public int[] lineNumbers;
  public float winningValue;
  public bool winner;
}
