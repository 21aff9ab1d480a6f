// Stand-in for the PlayHaven ad SDK: a request prints its placement; it shows no ad, grants nothing
// and reaches no network.
using UnityEngine;

public class PlayHavenContentRequester : MonoBehaviour {
  public string placement;
  public void Request () { print("PlayHaven request " + placement); }
}
