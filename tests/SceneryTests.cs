/*
 * Drives the loaded slot scene through text commands and checks three kinds of scenery. The first
 * test checks how the first reel lays out its elements for a given offset. The second checks how
 * the background texture offset moves over time and during a spin. The third checks where each
 * store-capture command puts the camera. Each test starts from what the shared SceneTest base
 * provides, including machine and the Do runner.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneryTests : SceneTest {
  [Fact]
  public void ReelStripScrollsOneLengthPerOffsetAndWraps () {
    Spinner reel = machine.reels[0].reel;
    string[] names = reel.elements.Select(e => e.name).ToArray();

    // Two ninths of a turn moves element 0 up two units, so one unit is a ninth of the strip.
    reel.Offset = 2f / 9;
    Assert.Equal(2f, reel.elements[0].localPosition.y, 3);
    // The element pushed below the strip wraps to the top.
    Assert.Equal(3f, reel.elements[8].localPosition.y, 3);

    reel.Offset = 1.5f;
    Assert.Equal(-0.5f, reel.elements[0].localPosition.y, 3);
    reel.Offset = 2f;
    Assert.Equal(4f, reel.elements[0].localPosition.y, 3);
    // Whole turns only move the elements; their order and names stay as they were.
    Assert.Equal(names, reel.elements.Select(e => e.name));
  }

  [Fact]
  public void BackgroundScrollsSidewaysAndDownWhileSpinningWrappingWithin0And1 () {
    Material background = GameObject.Find("Background").GetComponent<BackgroundManager>().backgroundMat;
    Do("wait 2");
    // 121 frames at 0.5 a second: past 1, so wrapped.
    Assert.Equal(121 * 0.5f / 60 - 1, background.mainTextureOffset.x, 3);
    Do("SlotMachine SpinButton");
    Do("wait 0.1");
    // Seven frames at 5 a second give 7 × 5 / 60 ≈ 0.583 downward, while x keeps its earlier value
    // through the spin.
    Assert.Equal(7 * 5f / 60, background.mainTextureOffset.y, 3);
    Assert.Equal(121 * 0.5f / 60 - 1, background.mainTextureOffset.x, 3);
  }

  [Fact]
  public void StoreCapturesPutTheCameraAtTheirPoses () {
    AppCustomizer app = GameObject.Find("AppCustomizer").GetComponent<AppCustomizer>();
    Transform camera = app.mainCamera.transform;
    Do("AppCustomizer PreIconshot");
    Assert.Equal(app.transformIcon.position, camera.position);
    Assert.Equal(30f, app.mainCamera.camera.fieldOfView);
    Do("AppCustomizer PreScreenshot1");
    Assert.Equal(app.transformScreenshot1.position, camera.position);
    Do("AppCustomizer PreScreenshot2");
    Assert.Equal(app.transformScreenshot2.position, camera.position);
    Do("AppCustomizer PreScreenshot3");
    Assert.Equal(app.transformScreenshot3.position, camera.position);
    Do("AppCustomizer PreFeatureGraphic");
    Assert.Equal(app.transformFeatureGraphic.position, camera.position);
    Do("AppCustomizer ResetForBuild");
    Assert.Equal(app.transformDefault.position, camera.position);

    Do("AppCustomizer SetKeyword slots");
    Do("AppCustomizer SetStoreTitle Reels");
    Assert.Equal(new[] { "slots", "Reels" }, new[] { app.keyword, app.storeTitle });
    // Do returns the command's reply, and PreBuild answers "missing" even after the keyword and
    // title have been set.
    Assert.Equal("missing", Do("AppCustomizer PreBuild"));
  }
}
