/*
 * Moves the main camera between preset transforms to frame the store icon, three screenshots and
 * the feature graphic, and ResetForBuild returns it to the default view. Every method is virtual,
 * so subclasses can add their own set-up in the empty Post, colour, texture and text hooks. Each
 * Pre method copies only position and rotation from its target transform. Callers therefore have
 * to run them before the matching capture and call ResetForBuild afterwards.
 */
using UnityEngine;

public class AppCustomizer : MonoBehaviour {
  public GameObject mainCamera;
  public Transform transformDefault;
  public Transform transformIcon;
  public Transform transformScreenshot1;
  public Transform transformScreenshot2;
  public Transform transformScreenshot3;
  public Transform transformFeatureGraphic;

  public string keyword = "No Keyword Set";
  public string storeTitle = "No Store Title Set";
  public string image1Filename = "Assets/Resources/DynamicImages/back.jpeg";
  public string image2Filename = "Assets/Resources/Slot_Icons/Icon_005.jpeg";

  public virtual void SetKeyword (string val) { keyword = val; }
  public virtual void SetAboutText (string val) { }
  public virtual void SetStoreTitle (string val) { storeTitle = val; }

  public virtual void PreIconshot () {
    // Only the icon shot narrows the field of view to 30. No other method here restores it, so the
    // screenshots taken after this keep the narrower view.
    mainCamera.camera.fieldOfView = 30;

    mainCamera.transform.position = transformIcon.position;
    mainCamera.transform.rotation = transformIcon.rotation;
  }

  public virtual void PreScreenshot1 () {
    mainCamera.transform.position = transformScreenshot1.position;
    mainCamera.transform.rotation = transformScreenshot1.rotation;
  }

  public virtual void PreScreenshot2 () {
    mainCamera.transform.position = transformScreenshot2.position;
    mainCamera.transform.rotation = transformScreenshot2.rotation;
  }

  public virtual void PreScreenshot3 () {
    mainCamera.transform.position = transformScreenshot3.position;
    mainCamera.transform.rotation = transformScreenshot3.rotation;
  }

  public virtual void PreFeatureGraphic () {
    mainCamera.transform.position = transformFeatureGraphic.position;
    mainCamera.transform.rotation = transformFeatureGraphic.rotation;
  }

  public virtual void PostScreenshot1 () { }
  public virtual void PostScreenshot2 () { }
  public virtual void PostScreenshot3 () { }

  public virtual void SetColors () { }

  public virtual void SetTextures () { }

  /// <summary>
  /// Restores position and rotation only; any field of view change made by PreIconshot stays in
  /// place.
  /// </summary>
  public virtual void ResetForBuild () {
    mainCamera.transform.position = transformDefault.position;
    mainCamera.transform.rotation = transformDefault.rotation;
  }

  /// <summary>
  /// The base version returns the fixed string "missing"; subclasses can override it to return
  /// their own value.
  /// </summary>
  public virtual string PreBuild () { return "missing"; }
}
