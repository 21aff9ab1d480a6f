/*
 * Holds analytics settings as Inspector fields; its empty Awake uses none of them.
 */
using UnityEngine;

public class Analytics : MonoBehaviour {
  public AppCustomizer app;

  string trackingID = "UA-XXXXXXXX-X";
  public string appName = "3D Slots Free";
  public string appVersion = "1";

  public bool useHTTPS;

  void Awake () { }
}
