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
}
