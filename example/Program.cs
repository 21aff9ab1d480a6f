// The start: does the engine's part for the scene SlotsGame2D and no more. It builds the scene's
// objects and Inspector values in code (blank placeholder art and sounds), runs frames of 1/60 s
// and takes the player's typed input, one command a line, printing the screen after each.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Chartboost;
using UnityEngine;

public static class SlotsGame2D {
  public const float Step = 1f / 60;

  /// <summary>
  /// The icons, and their pay for two, three, four and five on a line.
  /// </summary>
  public static readonly string[] iconNames = { "Cherry", "Bell", "Seven", "Bar", "Scatter", "Bonus" };
  static readonly float[,] pays = { { 2, 5, 10, 20 }, { 0, 10, 20, 50 }, { 0, 20, 50, 100 }, { 0, 15, 30, 75 }, { 0, 2, 5, 10 }, { 0, 2, 5, 10 } };

  /// <summary>
  /// Indices into the face icons (reel n shows n*3 to n*3+2, top to bottom): middle, top and
  /// bottom rows, a V and an inverted V.
  /// </summary>
  static readonly int[][] paylines = {
    new[] { 1, 4, 7, 10, 13 }, new[] { 0, 3, 6, 9, 12 }, new[] { 2, 5, 8, 11, 14 },
    new[] { 0, 4, 8, 10, 12 }, new[] { 2, 4, 6, 10, 14 } };

  static GameObject Panel (string name) {
    GameObject panel = new GameObject(name);
    panel.SetActive(false);
    return panel;
  }

  static T Add<T> (string name) where T : Component, new() { return new GameObject(name).AddComponent<T>(); }

  static AudioInfo Sound (string name) { return new AudioInfo { audioClip = new AudioClip { name = name }, audioVolume = 1f }; }

  static Transform Pose (string name, float x, float y, float z) {
    Transform pose = new GameObject(name).transform;
    pose.position = new Vector3(x, y, z);
    return pose;
  }

  /// <summary>
  /// Builds the scene as the engine would load it; its scripts wake on the first frame.
  /// </summary>
  public static void Load () {
    Application.loadedLevelName = "SlotsGame2D";

    GameObject audioManager = new GameObject("AudioManager");
    for (int i = 0; i < 4; i++) {
      audioManager.AddComponent<AudioSource>();
    }
    audioManager.AddComponent<AudioManager>();

    UserData user = Add<UserData>("UserData");
    user.audioManager = audioManager;
    user.coinsReadout = Add<tk2dTextMesh>("Coins");
    user.levelReadout = Add<tk2dTextMesh>("Level");
    user.levelReadout.transform.parent = new GameObject("LevelPop").transform;
    user.levelExpReadout = Add<tk2dTextMesh>("Experience");
    user.levelExpProgress = Add<tk2dUIProgressBar>("ExperienceBar");
    user.settingsPanel = Panel("SettingsPanel");
    user.coinsParticles = Add<ParticleSystem>("CoinParticles");
    user.audioInfo = new[] { Sound("coins"), Sound("click"), Sound("levelup") };
    user.settings = new SettingsInfo { commentLink = "https://example.com/review",
      moreProductsLink = "https://example.com/more", officialWebsite = "https://example.com/" };

    SlotMachine machine = Add<SlotMachine>("SlotMachine");
    machine.gameObject.AddComponent<Bonus>();
    machine.audioManager = audioManager;
    machine.reelSize = 9;
    machine.icons = iconNames.Select((n, i) => new IconInfo { Name = n, xTwo = pays[i, 0], xThree = pays[i, 1], xFour = pays[i, 2], xFive = pays[i, 3] }).ToArray();
    machine.reels = new ReelInfo[5];
    for (int r = 0; r < 5; r++) {
      Spinner spinner = Add<Spinner>("Reel" + r);
      spinner.gameObject.AddComponent<Animation>();
      spinner.elements = new Transform[9];
      SlotInfo[] order = new SlotInfo[9];
      for (int s = 0; s < 9; s++) {
        // Slot s is the strip's element s from the top, at y 4 - s; offset k/9 moves the strip k
        // rows down, so offsetID (4 - s) mod 9 brings it to the middle row, y 0.
        int id = (s + r * 2) % iconNames.Length;
        spinner.elements[s] = new GameObject(iconNames[id]).transform;
        spinner.elements[s].parent = spinner.transform;
        spinner.elements[s].localPosition = new Vector3(0, 4 - s, 0);
        order[s] = new SlotInfo { ID = id, offsetID = (13 - s) % 9 };
      }
      machine.reels[r] = new ReelInfo { reel = spinner, number = r, slotOrder = order };
    }
    machine.lines = paylines.Select((n, i) => new LineInfo { lineParent = Panel("Line" + (i + 1)), lineNumbers = n }).ToArray();
    machine.payTable = Panel("PayTable");
    machine.bonusWord = Panel("BonusWord");
    machine.bonusWord.AddComponent<Animation>();
    machine.freeSpinsGui = Panel("FreeSpins");
    machine.incentivizedPane = Panel("RefillPane");
    machine.audioInfo = new[] { Sound("spin"), Sound("reelstop"), Sound("lever"), Sound("freespins"), Sound("bonus") };
    machine.betsReadout = Add<tk2dTextMesh>("Bet");
    machine.linesReadout = Add<tk2dTextMesh>("Lines");
    machine.totalBetsReadout = Add<tk2dTextMesh>("TotalBet");
    machine.winingsReadout = Add<tk2dTextMesh>("Winnings");
    machine.freeSpinsReadout = Add<tk2dTextMesh>("FreeSpinsText");

    Add<AdManager>("AdManager");
    Add<BackgroundManager>("Background").backgroundMat = new Material { name = "Background" };
    Add<SpriteAnimatorManager>("SpriteAnimator").spa = Add<tk2dSpriteAnimator>("Sprite");

    SpeechManager speech = Add<SpeechManager>("SpeechManager");
    speech.gameObject.AddComponent<AudioSource>();
    speech.amazingMusic = new AudioClip { name = "amazing" };

    AppCustomizer app = Add<AppCustomizer>("AppCustomizer");
    app.mainCamera = new GameObject("MainCamera");
    app.mainCamera.AddComponent<Camera>();
    app.mainCamera.transform.position = new Vector3(0, 0, -10);
    app.transformDefault = Pose("CameraDefault", 0, 0, -10);
    app.transformIcon = Pose("CameraIcon", 0, 1, -6);
    app.transformScreenshot1 = Pose("CameraScreenshot1", -2, 0, -10);
    app.transformScreenshot2 = Pose("CameraScreenshot2", 2, 0, -10);
    app.transformScreenshot3 = Pose("CameraScreenshot3", 0, 2, -12);
    app.transformFeatureGraphic = Pose("CameraFeatureGraphic", 0, 0, -14);
  }

  /// <summary>
  /// What the player sees: the readouts, the three visible rows of the reels, and the rest.
  /// </summary>
  public static string Screen () {
    UserData u = UserData.singleton;
    SlotMachine m = SlotMachine.singleton;
    StringBuilder s = new StringBuilder();
    s.AppendFormat("coins {0}  level {1}  experience {2}  progress {3:F2}  bet {4}  lines {5}  total bet {6}  winnings {7}  {8}\n",
      u.coinsReadout.text, u.levelReadout.text, u.levelExpReadout.text, u.levelExpProgress.Value, m.betsReadout.text,
      m.linesReadout.text, m.totalBetsReadout.text, m.winingsReadout.text, m.freeSpinsGui.activeSelf ? m.freeSpinsReadout.text : "");
    for (int row = 1; row >= -1; row--) {
      s.AppendLine("  " + string.Join(" ", m.reels.Select(r => r.reel.elements.First(e => Math.Abs(e.localPosition.y - row) <= .5f).name.PadRight(8))));
    }
    GameObject[] panels = { m.payTable, m.incentivizedPane, u.settingsPanel, m.freeSpinsGui, m.bonusWord };
    AppCustomizer app = GameObject.Find("AppCustomizer").GetComponent<AppCustomizer>();
    s.AppendFormat("shown: {0}  camera {1} fov {2}  background {3}  animation {4}  interstitial {5}\n",
      string.Join(" ", panels.Concat(m.lines.Select(l => l.lineParent)).Where(g => g.activeSelf).Select(g => g.name)),
      app.mainCamera.transform.position, app.mainCamera.camera.fieldOfView,
      GameObject.Find("Background").GetComponent<BackgroundManager>().backgroundMat.mainTextureOffset,
      GameObject.Find("Sprite").GetComponent<tk2dSpriteAnimator>().Paused ? "paused" : "playing",
      CBManager.interstitial != null ? "up" : "none");
    return s.ToString();
  }

  /// <summary>
  /// One typed command, as ../shared/JOBS.md lists them; a call returns what the method returns.
  /// </summary>
  public static object Command (string line) {
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    object result = null;
    if (w[0] == "wait") {
      for (int i = (int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) * 60); i > 1; i--) {
        Host.Frame(Step);
      }
    } else if (w[0] == "closead") {
      CBManager.dismissInterstitial();
    } else if (w[0] != "click" && w[0] != "key") {
      // What a tk2dUI button does: calls the method on the component of that object that has it.
      BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
      var call = GameObject.Find(w[0]).GetComponents<Component>().Select(c => new { c, method = c.GetType().GetMethod(w[1], any) }).First(k => k.method != null);
      result = call.method.Invoke(call.c, call.method.GetParameters().Select(p => Convert.ChangeType(w[2], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
    }
    Host.Frame(Step, w[0] == "click", w[0] == "key" ? Enum.Parse<KeyCode>(w[1]) : KeyCode.None);
    return result;
  }
}

public static class Program {
  public static void Main () {
    PlayerPrefs.Load("PlayerPrefs.txt");
    SlotsGame2D.Load();
    Host.Frame(SlotsGame2D.Step);
    Console.Write(SlotsGame2D.Screen());
    string line;
    while (!Host.quitRequested && (line = Console.ReadLine()) != null) {
      if (line.Trim().Length == 0) {
        continue;
      }
      try {
        object result = SlotsGame2D.Command(line);
        if (result != null) {
          Console.WriteLine(result);
        }
      } catch (Exception e) {
        Console.WriteLine("error: " + (e.InnerException ?? e).Message);
      }
      Console.Write(SlotsGame2D.Screen());
    }
    Host.Unload();
    PlayerPrefs.Save();
  }
}
