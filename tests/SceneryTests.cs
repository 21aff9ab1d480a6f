using System.Linq;
using UnityEngine;
using Xunit;

public class SceneryTests : SceneTest {
  [Fact]
  public void ReelStripScrollsOneLengthPerOffsetAndWraps () {
    Spinner reel = machine.reels[0].reel;
    string[] names = reel.elements.Select(e => e.name).ToArray();

    reel.Offset = 2f / 9;
    Assert.Equal(2f, reel.elements[0].localPosition.y, 3);
    // The element pushed below the strip wraps to the top.
    Assert.Equal(3f, reel.elements[8].localPosition.y, 3);

    reel.Offset = 1.5f;
    Assert.Equal(-0.5f, reel.elements[0].localPosition.y, 3);
    reel.Offset = 2f;
    Assert.Equal(4f, reel.elements[0].localPosition.y, 3);
    Assert.Equal(names, reel.elements.Select(e => e.name));
  }
}
