/*
 * Keeps the player's coins, level and experience in PlayerPrefs and reloads them into fields every
 * frame. Other scripts write to PlayerPrefs directly, so PlayerPrefs is the stored state.
 * fluxCoins is the displayed balance: it counts up toward coins with a sound and particles, and
 * snaps down when the balance falls. AddExperience raises the level when the experience threshold
 * is reached. The settings buttons toggle the settings panel, unless a bonus round is running, and
 * open the configured links.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UserData : MonoBehaviour {
  public GameObject audioManager;

  public tk2dTextMesh coinsReadout;

  public tk2dTextMesh levelReadout;
  public tk2dTextMesh levelExpReadout;
  public tk2dUIProgressBar levelExpProgress;

  public GameObject settingsPanel;

  public ParticleSystem coinsParticles;

  public AudioInfo[] audioInfo;
  public SettingsInfo settings;

  [HideInInspector]public float coins;
  [HideInInspector]public float fluxCoins;

  int currentLevel;
  float currentExperience;
  float lastExpToLevel;
  float expToLevel;

  float expLevelMultiplier = 2f;

  float totalBet;

  AudioSource[] audioSources;

  //for live testing
  public static UserData singleton;
  private void Awake() {
    if (singleton == null) { singleton = this; }

    audioSources = audioManager.GetComponents<AudioSource>();

    // A missing Coins key is treated as a first run, and all five values are seeded with their
    // defaults.
    if (!PlayerPrefs.HasKey("Coins")) {
      ResetUserData();
    }

    coins = PlayerPrefs.GetFloat("Coins");
    fluxCoins = coins;
  }

  public void ResetUserData() {
    PlayerPrefs.SetInt("Level", 1);
    PlayerPrefs.SetFloat("Coins", 1000f);
    PlayerPrefs.SetFloat("Experience", 0f);
    PlayerPrefs.SetFloat("LastLevelExperience", 0f);
    PlayerPrefs.SetFloat("ExperienceToLevel", 1000f);
  }
  
  void Update () {
    if (Input.GetKeyDown(KeyCode.Alpha8)) {
      PlayerPrefs.SetFloat("Coins", coins+20);
    }

    // Reloading every frame picks up writes made elsewhere, such as a spin's stake deduction,
    // within one frame.
    coins = PlayerPrefs.GetFloat("Coins");

    currentLevel = PlayerPrefs.GetInt("Level");
    currentExperience = PlayerPrefs.GetFloat("Experience");
    lastExpToLevel = PlayerPrefs.GetFloat("LastLevelExperience");
    expToLevel = PlayerPrefs.GetFloat("ExperienceToLevel");

    // The count-up speed depends on the remaining gap. For example, a 600-coin win starts at 250
    // per second, drops to 150 once under 500 remain, and to 100 once under 100 remain.
    if (fluxCoins < coins) {
      float speedMultiplier = 100f;

      //for big gains
      float difference = coins - fluxCoins;
      if (difference < 500 && difference >= 100) {
        speedMultiplier = 150f;
      }
      if (difference >= 500) {
        speedMultiplier = 250f;
      }

      fluxCoins += Time.deltaTime * speedMultiplier;

      if (!audioSources[3].isPlaying) {
        if (audioInfo.Length > 0 && audioSources[3].clip != audioInfo[0].audioClip) {
          audioSources[3].clip = audioInfo[0].audioClip;
          audioSources[3].volume = audioInfo[0].audioVolume;
        }
        audioSources[3].Play();
        coinsParticles.Play(true);
      }
    }

    // The count-up overshoots by up to one frame's step, so it is clamped here. A lost balance
    // also snaps the display straight down.
    if (fluxCoins > coins) {
      fluxCoins = coins;
      audioSources[3].loop = false;
      coinsParticles.Stop(true);
    }

    RefreshGUI();
  }

  /// <summary>
  /// Both branches add the amount. Only when increment is false does the display jump straight to
  /// the new balance instead of counting up.
  /// </summary>
  public void AddCoins(float amount, bool increment) {
    if (increment) {
      PlayerPrefs.SetFloat("Coins", PlayerPrefs.GetFloat("Coins") + amount);
    } else {
      PlayerPrefs.SetFloat("Coins", PlayerPrefs.GetFloat("Coins") + amount);
      fluxCoins = PlayerPrefs.GetFloat("Coins");
    }
  }

  /// <summary>
  /// The threshold comparison and the new level use currentLevel and expToLevel as cached by the
  /// last Update, so a single call raises the level by at most one.
  /// </summary>
  public void AddExperience(float amount) {
    PlayerPrefs.SetFloat("Experience", PlayerPrefs.GetFloat("Experience") + amount);
    // The spin that reaches the threshold raises the level. Each level doubles the experience
    // threshold: 1000, 2000, 4000.
    if (PlayerPrefs.GetFloat("Experience") >= expToLevel) {
      PlayerPrefs.SetInt("Level", currentLevel + 1);
      PlayerPrefs.SetFloat("LastLevelExperience", expToLevel);
      PlayerPrefs.SetFloat("ExperienceToLevel", expToLevel * expLevelMultiplier);

      Go.to(levelReadout.transform.parent,
          .5f,
          new TweenConfig().scale(new Vector3(2f,2f,2f), false).setEaseType(EaseType.EaseOutElastic));

      AudioManager.Singleton.Play(audioInfo[2].audioClip);

      Invoke("ScaleBackLevelReadout", .5f);
    }
  }

  void ScaleBackLevelReadout() {
    Go.to(levelReadout.transform.parent,
          .5f,
          new TweenConfig().scale(new Vector3(1f,1f,1f), false).setEaseType(EaseType.EaseOutElastic));
  }

  void RefreshGUI() {
    levelExpReadout.text = currentExperience.ToString("n0");

    // Progress is measured within the current level. For example, from 1000 to 2000 with 1500
    // experience, the bar shows 0.5.
    float progressValue = currentExperience - lastExpToLevel;
    float progressTotal = expToLevel - lastExpToLevel;
    levelExpProgress.Value = progressValue / progressTotal;

    coinsReadout.text = fluxCoins.ToString("n0");

    levelReadout.text = currentLevel.ToString();
  }

  //Button Click Events
  void SettingsClick() {
    // The settings panel cannot be toggled during a bonus round.
    if (!SlotMachine.singleton.bonusGame) {
      settings.showSettings = !settings.showSettings;
      settingsPanel.SetActive(settings.showSettings);
    }
  }

  public void ButtonHereClick() {
    Application.OpenURL(settings.commentLink);
  }

  public void ButtonUnityClick() {
    Application.OpenURL(settings.moreProductsLink);
  }

  public void ButtonHomeClick() {
    Application.OpenURL(settings.officialWebsite);
  }
}
