// Stand-in for 2D Toolkit (tk2d), the 2D renderer: its components draw nothing and only hold the
// texts and values that the game sets.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {
  public string text;
}

public class tk2dUIProgressBar : MonoBehaviour {
  public float Value;
}

public class tk2dSpriteAnimator : MonoBehaviour {
  public bool Paused;
  public void Pause () { Paused = true; }
  public void Resume () { Paused = false; }
}
