using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh scene, loaded as the start loads it, and empty PlayerPrefs.
/// </summary>
public abstract class SceneTest : System.IDisposable {
  protected StringWriter output = new StringWriter();

  protected SceneTest () {
    Host.Unload();
    PlayerPrefs.DeleteAll();
    System.Console.SetOut(output);
    SlotsGame2D.Load();
    Host.Frame(SlotsGame2D.Step);
  }

  public void Dispose () {
    Host.Unload();
  }

  protected SlotMachine machine { get { return SlotMachine.singleton; } }
  protected UserData user { get { return UserData.singleton; } }

  protected object Do (string command) { return SlotsGame2D.Command(command); }

  /// <summary>
  /// Every slot of these reels shows the icon.
  /// </summary>
  protected void Force (string icon, params int[] reels) {
    foreach (int r in reels) {
      foreach (SlotInfo slot in machine.reels[r].slotOrder) {
        slot.ID = System.Array.IndexOf(SlotsGame2D.iconNames, icon);
      }
    }
  }

  /// <summary>
  /// Reel n shows only icon n: no icon twice on any line.
  /// </summary>
  protected void ForceLoss () {
    for (int r = 0; r < 5; r++) {
      Force(SlotsGame2D.iconNames[r], r);
    }
  }

  /// <summary>
  /// A spin whose reels the player stops with five taps, run to its payout.
  /// </summary>
  protected void QuickSpin () {
    Do("SlotMachine SpinButton");
    for (int i = 0; i < 5; i++) {
      Do("click");
    }
    Do("wait 0.4");
  }
}
