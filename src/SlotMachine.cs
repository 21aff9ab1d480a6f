/*
 * Runs a five-reel, three-row slot machine. SpinButton or MaxBetButton calls Spin, which takes the
 * stake, picks each reel's stop and scores every bet line before the reels move. Update then
 * scrolls the reels until each reaches its target or is stopped by a tap. The last reel's StopSpin
 * pays the winning lines, adds free spins, starts the bonus round, and sets the win or loss state
 * that drives the line blinking and a short input lock. The shared state is faceIcons, each line's
 * winningValue, tempScatter and tempBonusState. Free spins are replayed by EngageFreeSpins, and
 * coin and experience changes go through UserData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlotMachine : MonoBehaviour {
  public GameObject audioManager;

  public float reelSize;
  public ReelInfo[] reels;
	public IconInfo[] icons;
	
	/// <summary>
	/// Stake per line. Bet changes cycle only through indices 0 to maxBet, so the playable stakes
	/// run from 1 to 25.
	/// </summary>
	float[] betAmounts = {1f, 2f, 5f, 10f, 15f, 20f, 25f, 50f, 100f, 150f, 200f, 250f, 300f, 500f, 1000f};

  public GameObject payTable;
  public AudioInfo[] audioInfo;

  public GameObject bonusWord;

  public LineInfo[] lines;
  public GameObject freeSpinsGui;
  public tk2dTextMesh betsReadout;
  public tk2dTextMesh linesReadout;
  public tk2dTextMesh totalBetsReadout;
  public tk2dTextMesh winingsReadout;
  public tk2dTextMesh freeSpinsReadout;

  public GameObject incentivizedPane;

  public bool bonusGame;
  public AudioSource[] audioSources;

  /// <summary>
  /// The visible 5 x 3 grid of icon IDs, stored as reel * 3 + row, where row 0 is the top, 1 the
  /// centre and 2 the bottom. LineInfo.lineNumbers index into this array.
  /// </summary>
  int[] faceIcons = new int[15];

  UserData userData;
  Bonus bonusScript;

  public bool spinning;
	public float maxSpinSpeed = 1.0f;
	float spinSpeed;

  //Free spins stuff
  bool scatterSpin;
	public int scatterSize = 10;
	
  float scatterTimer;
  int tempScatter;
  int freeSpins;

  float time;

  /// <summary>
  /// Index into betAmounts. The game starts at index 3, a stake of 10, and the highest reachable
  /// index is 6, a stake of 25.
  /// </summary>
  int currentBet = 3;
  int maxBet = 6;

  float currentWinnings;

  bool displayWinningEffects;
  bool displayPayTable;
  bool displaySettings;

  int tempBonusState;
  int lineCount;

  float posDividend;

  /// <summary>
  /// Reel offset for each slot index, in whole reel turns: slot i sits at i / reelSize.
  /// </summary>
  System.Collections.ArrayList offsetPositions = new System.Collections.ArrayList();

  bool isIncentivizedPaneOpen;

  bool oneTimeWinCondition;
  bool oneTimeLoseCondition;

  /// <summary>
  /// Set for 1.8 seconds after each result so the tap that ends a spin does not start the next one
  /// or stop reels early.
  /// </summary>
  public bool timedInputLock;
  float timedInputLockTimer;
  float timedInputLockTimerHighVal = 1.8f;

  public tk2dTextMesh testText;

  //for live testing
  public static SlotMachine singleton;
  private void Awake() {
    if (singleton == null) {
      singleton = this;
    }

    audioSources = audioManager.GetComponents<AudioSource>();

    bonusScript = GetComponent<Bonus>();

    // posDividend has to be set before CalculateOffsetPositions, which multiplies by it.
    posDividend = 1f / reelSize;

    CalculateOffsetPositions();

    lineCount = lines.Length;
  }

  void Start () {
    userData = UserData.singleton;

    print (userData.name);
  }

  void Update () {
    if (Input.GetKeyDown(KeyCode.Escape)) {
      Application.Quit();
    }

    if (spinning) {

			// Speed eases toward maxSpinSpeed each frame starting from 0, so the reels accelerate
			// at the start of every spin.
			spinSpeed = Mathf.Lerp(spinSpeed, maxSpinSpeed, Time.deltaTime);
			foreach(ReelInfo r in reels) 
			{
				if (r.spinning){
					if (r.reel.Offset < r.targetPosition) {
					    r.reel.Offset += spinSpeed * Time.deltaTime;
					} else {
				      // StopSpin clears r.spinning before its first yield, so this branch starts
				      // it only once for each reel.
				      StartCoroutine(StopSpin(r.number));
					}
				}
			}
    }

    // time cycles from 0 to 1 second. Winning lines are shown for the first 0.75 seconds and
    // hidden for the rest, which makes them blink until the next spin clears the effects.
    if (displayWinningEffects) {

      if (oneTimeWinCondition) {
        oneTimeWinCondition = false;

				SpeechManager.singleton.PlayAmazingMusic();

        //lock input 
        timedInputLock = true;
        
        timedInputLockTimer = timedInputLockTimerHighVal;
      }

      time += Time.deltaTime;

      foreach (LineInfo l in lines) {
        if (l.winner) {
          if (time < .75 && !l.lineParent.activeSelf) {
            l.lineParent.SetActive(true);
          }

          if (time > .75) {
            if (l.lineParent.activeSelf) {
              l.lineParent.SetActive(false);
            }
            if (time >= 1f) {
              time = 0f;
            }
          }
        }
      }
    } else if (oneTimeLoseCondition) {
      // A loss locks input for the same 1.8 seconds as a win, but without the music or the
      // blinking.
      oneTimeLoseCondition = false;
      
      //lock input 
      timedInputLock = true;
        
      timedInputLockTimer = timedInputLockTimerHighVal;
    }

    if (timedInputLock) {
      timedInputLockTimer -= Time.deltaTime;
      if (timedInputLockTimer <= 0) {
        timedInputLock = false;
      }
    }

    if (freeSpins > 0) {
      EngageFreeSpins();
    }

    // A tap stops one reel early. Taps are ignored while an interstitial is open or the timed lock
    // is running.
    if (Input.GetMouseButtonDown(0)) {
      if (AdManager.singleton.InputLockedFromInterstitial()) {
        return;
      }

      if (timedInputLock) {
        return;
      }
      
      StopSpinOfNextReel();
    }

    GuiRefresh();
  }

  public void SetCoinsToZero() {
    SetCoinsManually(0);
  }

  /// <summary>
  /// Stops the first reel that is still moving, so repeated taps stop the reels from left to right.
  /// StopSpin snaps the reel to its final slot, so stopping early does not change the result.
  /// </summary>
  void StopSpinOfNextReel() {
    for (int i = 0; i < reels.Length; i++) {
      if (reels[i].spinning) {
        if (reels[i].reel.Offset < reels[i].targetPosition) {
          StartCoroutine(StopSpin(reels[i].number) );
          break;
        }
      }
    }
  }

  /// <summary>
  /// PlayerPrefs is where the balance is stored. fluxCoins takes UserData's cached balance from
  /// before this write, so on its next Update UserData counts the display up to the new value, or
  /// snaps it down if the value fell.
  /// </summary>
  void SetCoinsManually(int coins) {
    PlayerPrefs.SetFloat("Coins", coins);
    userData.fluxCoins = userData.coins;
  }

  /// <summary>
  /// The outcome is fixed here. The reels only animate toward the stops chosen by
  /// PopulateFaceIcons, and CalculatePayout scores them at once.
  /// </summary>
  void Spin(float deduction) {
    currentWinnings = 0f;

    //check for when the SlotMachine tests in development
    if (userData) {
      PlayerPrefs.SetFloat("Coins", userData.coins - deduction);
      userData.fluxCoins = userData.coins;
    }

    time = 0f;

    DisableWinningEffects();

    if (audioInfo.Length > 0 && audioInfo[0].audioClip) {
      audioSources[0].volume = audioInfo[0].audioVolume;
      audioSources[0].PlayOneShot(audioInfo[0].audioClip);
    }

    // Experience is the full stake, bet times lines, and it is given even on free spins, where the
    // deduction is 0.
    AddExperience(betAmounts[currentBet] * lineCount);

    PopulateFaceIcons();

    // Must come after PopulateFaceIcons, because scoring reads faceIcons.
    CalculatePayout();

    spinning = true;

    foreach(ReelInfo r in reels) {
      r.spinning = true;
    }
  }

  void PopulateFaceIcons() {
    foreach (ReelInfo r in reels) {

      // The int overload of Random.Range excludes its upper bound, so every slot can be the centre.
      r.selectedSlot = Random.Range(0, r.slotOrder.Length);

      // Each reel spins 2 more whole turns than the one to its left before landing. For example,
      // with reelSize 5 and slot offset 0.4, reel 0 targets 2.4 and reel 4 targets 10.4. Reels
      // therefore come to rest in order from left to right.
      float factor = r.number * 2;

      r.targetPosition = factor + 2f + (float)offsetPositions[ r.slotOrder[r.selectedSlot].offsetID ];

      // The row above and the row below the chosen slot wrap around the reel strip. For example,
      // with 5 slots, slot 4 shows slots 3, 4 and 0, and slot 0 shows 4, 0 and 1. This assumes
      // slotOrder has reelSize entries.
      if (r.selectedSlot == reelSize - 1) {
        faceIcons[r.number*3] = r.slotOrder[(int)reelSize-2].ID;
        faceIcons[r.number*3 + 1] = r.slotOrder[(int)reelSize-1].ID;
        faceIcons[r.number*3 + 2] = r.slotOrder[0].ID;
      } else if (r.selectedSlot == 0) {
        faceIcons[r.number*3] = r.slotOrder[(int)reelSize-1].ID;
        faceIcons[r.number*3 + 1] = r.slotOrder[0].ID;
        faceIcons[r.number*3 + 2] = r.slotOrder[1].ID;
      } else {
        faceIcons[r.number*3] = r.slotOrder[r.selectedSlot-1].ID;
        faceIcons[r.number*3 + 1] = r.slotOrder[r.selectedSlot].ID;
        faceIcons[r.number*3 + 2] = r.slotOrder[r.selectedSlot+1].ID;
      } 
    }
  }

  /// <summary>
  /// For each line bet on, the icons across its five columns are counted. The line's value is set by
  /// the highest count any icon reaches, even if those icons are not next to each other. A line needs
  /// 3 or more to be flagged as a winner, but a count of 2 still gives it a winningValue, which is
  /// paid.
  /// </summary>
  void CalculatePayout() {
    tempBonusState = 0;

    for (int i = 0; i < lineCount; i++) {
      lines[i].lineParent.SetActive(false);
      lines[i].winningValue = 0;
      lines[i].winner = false;
      // Counts are reset for every line, so icons are only counted within a single line.
      foreach (IconInfo ic in icons) {
        ic.Amount = 0;
      }

      for (int winningCol = 0; winningCol < 5; winningCol++) {
        icons[ faceIcons[ lines[i].lineNumbers[winningCol] ] ].Amount++;

        if (icons[ faceIcons[ lines[i].lineNumbers[winningCol] ] ].Amount == 2 && !lines[i].winner) {
          lines[i].winningValue = icons[ faceIcons[lines[i].lineNumbers[winningCol]] ].xTwo * betAmounts [currentBet];
        }
        if (icons[ faceIcons[ lines[i].lineNumbers[winningCol] ] ].Amount == 3) {
          lines[i].winningValue = icons[ faceIcons[lines[i].lineNumbers[winningCol]] ].xThree * betAmounts[currentBet];
          CheckFreeSpins(icons[ faceIcons[lines[i].lineNumbers[winningCol]] ].Name, 1);
          CheckBonusPicks(icons[ faceIcons[lines[i].lineNumbers[winningCol]] ].Name, 3);
          lines[i].winner = true;
        }
        if (icons[ faceIcons[ lines[i].lineNumbers[winningCol] ] ].Amount == 4) {
          lines[i].winningValue = icons[ faceIcons[lines[i].lineNumbers[winningCol]] ].xFour * betAmounts[currentBet];
          CheckFreeSpins(icons[ faceIcons[lines[i].lineNumbers[winningCol]] ].Name, 2);
          CheckBonusPicks(icons[ faceIcons[lines[i].lineNumbers[winningCol]] ].Name, 4);
          lines[i].winner = true;
        }
        if (icons[ faceIcons[ lines[i].lineNumbers[winningCol] ] ].Amount == 5) {
          lines[i].winningValue = icons[ faceIcons[lines[i].lineNumbers[winningCol]] ].xFive * betAmounts[currentBet];
          CheckFreeSpins(icons[ faceIcons[lines[i].lineNumbers[winningCol]] ].Name, 3);
          CheckBonusPicks(icons[ faceIcons[lines[i].lineNumbers[winningCol]] ].Name, 5);
          lines[i].winner = true;
        }
      }
    }
  }

  void CheckFreeSpins(string Name, int amountToMultiply) {
	  if (Name == "Scatter") {
		// Called at the counts of three, four and five on the way, so three scatters on a line give
		// scatterSize free spins, four give twice that, five three times; with 10, that is 10, 20 or 30.
		tempScatter += scatterSize;
	  }
	}

  /// <summary>
  /// The last line that reaches 3, 4 or 5 Bonus icons sets the pick count passed to the bonus
  /// round. CalculatePayout resets it to 0 at the start of each spin.
  /// </summary>
  void CheckBonusPicks(string Name, int amountGiven) {
    if (Name == "Bonus") {
      tempBonusState = amountGiven;
    }
  }

  IEnumerator StopSpin(int key) {
    reels[key].spinning = false;

    // Snaps the reel to the fractional offset of its chosen slot. Spinner wraps offsets at 1, so
    // this shows the same slot as the full target.
    reels[key].reel.Offset = (float)offsetPositions[ reels[key].slotOrder[ reels[key].selectedSlot ].offsetID ];

    if (audioInfo.Length > 1 && audioInfo[1].audioClip) {
      audioSources[1].volume = audioInfo[1].audioVolume;
      audioSources[1].PlayOneShot(audioInfo[1].audioClip);
    }
		
		// Plays a stop animation named after the reel index, such as "Stop2", when the reel has
		// one.
		if (reels[key].reel.animation["Stop"+key])
		reels [key].reel.animation.Play ("Stop" + key);

    // Only the last reel's stop settles the spin, because reels come to rest from left to right.
    if (key == reels.Length-1) {
      Invoke("SetSpinningFalse", .3f);

	  //turn off the spinning audio
      audioSources[0].Stop();
		spinSpeed = 0f;

      yield return new WaitForSeconds(.25f);

      float payout = 0;
      
      // Only the first lineCount lines are bet on, paid and worked out.
      for (int i = 0; i < lineCount; i++) {
        if (lines[i].winningValue > 0) {
          payout += lines[i].winningValue;

          displayWinningEffects = true;
          oneTimeWinCondition = true;
        }
      }

      // Free spins and the bonus round are settled once a spin, after the lines are paid.
      if (tempScatter > 0) {
        // The first free spin starts 2 seconds after this. See EngageFreeSpins.
        scatterTimer = 2f;
        freeSpins += tempScatter;
        tempScatter = 0;

        // The free-spin sound is skipped when a bonus round starts on the same spin.
        if (tempBonusState == 0) {
          if (audioSources[3].isPlaying) {
            audioSources[3].Stop();
          }
          if (audioInfo.Length > 3 && audioInfo[3].audioClip) {
            audioSources[3].volume = audioInfo[3].audioVolume;
            audioSources[3].PlayOneShot(audioInfo[3].audioClip);
          }
        }
      }

      if (tempBonusState > 0) {
        StartCoroutine(BonusFade());
      }

      if (!oneTimeWinCondition) {
        //only call this if they lost
        oneTimeLoseCondition = true;
      }

      // Any spin with no paying line asks for an interstitial. AdManager's cooldown decides
      // whether one is actually shown.
      if (!displayWinningEffects) {
        Debug.Log("Loser -- time for an ad");
        AdManager.singleton.ShowInterstitial();
      }

      // With increment true, UserData counts the displayed balance up toward the new total.
      if (payout > 0) {
        AddCoins(payout, true);
      }
    }
  }

  void SetSpinningFalse() {
    spinning = false;
  }

  void DisableWinningEffects() {
    displayWinningEffects = false;

    foreach (LineInfo l in lines) {
      l.winner = false;
      l.winningValue = 0f;

      l.lineParent.SetActive(false);
    }
  }

  /// <summary>
  /// Counts scatterTimer down only while the machine is idle outside a bonus round, and holds it at
  /// 2 during a spin. As a result, each free spin starts 2 seconds after the previous one finishes.
  /// </summary>
  void EngageFreeSpins() {
    if (!spinning && !bonusGame) {
		scatterTimer -= Time.deltaTime;
    }

    if (spinning && scatterTimer != 2f) {
		scatterTimer = 2f;
    }

    if (scatterTimer < 0) {
		Spin(0);
		scatterTimer = 2f;
      freeSpins --;
    }
  }

  /// <summary>
  /// currentWinnings is reset by Spin and adds up the line and bonus payouts for the winnings
  /// readout.
  /// </summary>
  void AddCoins(float amount, bool increment) {
    if (userData) {
      userData.AddCoins(amount, increment);
    }
    currentWinnings += amount;
  }

  void AddExperience(float amount) {
    if (userData) {
      userData.AddExperience(amount);
    }
  }

  /// <summary>
  /// Shows the first count lines and hides the rest so the player sees which lines are bet on.
  /// </summary>
  void SetVisuals(int count) {
    for (int i = 1; i < lines.Length+1; i++) {
      if (i <= count) {
        lines[i-1].lineParent.SetActive(true);
      }

      if (i > count) {
        lines[i-1].lineParent.SetActive(false);
      }
    }
  }

  /// <summary>
  /// Marks the bonus round as started at once, which blocks spinning and betting and pauses the
  /// free-spin countdown. After the 0.8 second banner it hands the pick count and stake to the
  /// bonus script, then clears the pick count and the line effects.
  /// </summary>
  IEnumerator BonusFade() {
    bonusGame = true;

    if (audioSources[0].isPlaying) {
      audioSources[0].Stop();
    }

    if (audioInfo.Length > 4 && audioInfo[4].audioClip) {
      audioSources[0].volume = audioInfo[4].audioVolume;
      audioSources[0].PlayOneShot(audioInfo[4].audioClip);
    }

    bonusWord.SetActive(true);
    bonusWord.animation.Play("ShowBonusWord");
    yield return new WaitForSeconds(.8f);
    StartCoroutine(bonusScript.BeginBonusGame(tempBonusState, betAmounts[currentBet]));

    tempBonusState = 0;
    displayWinningEffects = false;
    for (int i = 0; i < lines.Length; i++) {
      lines[i].lineParent.SetActive(false);
	}
  }

  /// <summary>
  /// The bonus script hands its total back here. The total is paid like a line win, and winning
  /// effects turn back on.
  /// </summary>
  public void BonusReturn(float amount) {
    bonusGame = false;
    displayWinningEffects = true;
    AddCoins(amount, true);
    bonusWord.SetActive(false);
  }

  /// <summary>
  /// Offsets are filled in only when reelSize is odd. For example, 5 gives 0, 0.2, 0.4, 0.6 and
  /// 0.8.
  /// </summary>
  void CalculateOffsetPositions() {
    if (reelSize % 2 == 0) {
      return;
    } 

    for (int i = 0; i < reelSize; i++) {
      offsetPositions.Add (posDividend * i);
    }
  }

  /// <summary>
  /// Spins only when nothing else is running. The cost is stake times lines, for example 10 x 5
  /// lines = 50 coins. If the player has fewer coins, the top-up pane opens after 0.1 seconds
  /// instead.
  /// </summary>
  public void SpinButton() {
    if (!spinning && !bonusGame && freeSpins == 0 && !displayPayTable && !isIncentivizedPaneOpen && !timedInputLock) {
      print ("BROKE THRU");
      if (userData) {
        if (betAmounts[currentBet] * lineCount <= userData.coins) {
          Spin(betAmounts[currentBet] * lineCount);

          if (audioSources [3].isPlaying) {
            audioSources [3].Stop ();
          }

          if (audioInfo.Length > 2 && audioInfo [2].audioClip) {
            audioSources [3].audio.volume = audioInfo [2].audioVolume;
            audioSources [3].audio.PlayOneShot (audioInfo [2].audioClip);
          }
        } else {
          Invoke("AskIncentivizedScore", .1f);
        }
      }
    }
  }

  void AskIncentivizedScore() {
    isIncentivizedPaneOpen = true;
    incentivizedPane.SetActive(true);

    incentivizedPane.transform.position = new Vector3(incentivizedPane.transform.position.x,
                                                      incentivizedPane.transform.position.y,
                                                      incentivizedPane.transform.position.z);
  }

  /// <summary>
  /// After 3.5 seconds the pane closes, a video ad is requested, and the balance is set to 1000.
  /// </summary>
  public void CloseIncentivizedPanel() {
    Invoke("CloseIncentivizedPanelInternal", 3.5f);
  }

  void CloseIncentivizedPanelInternal() {
    isIncentivizedPaneOpen = false;
    incentivizedPane.SetActive(false);
    AdManager.singleton.ShowVideoAd();
    SetCoinsManually(1000);
  }

  /// <summary>
  /// Wraps from maxBet back to 0, so the stake cycles 1, 2, 5, 10, 15, 20, 25.
  /// </summary>
  public void IncreaseBet() {
    if (!spinning && !bonusGame && freeSpins == 0 && !displayPayTable && !isIncentivizedPaneOpen) {
      if (currentBet == maxBet) {
        currentBet = 0;
      } else {
        currentBet ++;
      }
    }
  }

  public void DecreaseBet() {
    if (!spinning && !bonusGame && freeSpins == 0 && !displayPayTable && !isIncentivizedPaneOpen) {
      if (currentBet == 0) {
        currentBet = maxBet;
      } else {
        currentBet --;
      }
    }
  }

  /// <summary>
  /// Wraps between 1 and lines.Length. Changing lines also hides old win effects, since the visible
  /// lines now show what is bet on.
  /// </summary>
  public void IncreaseLines() {
    if (!spinning && !bonusGame && freeSpins == 0 && !displayPayTable && !isIncentivizedPaneOpen) {
      if (lineCount == lines.Length) {
        lineCount = 1;
      } else {
        lineCount ++;
      }

      SetVisuals(lineCount);
      displayWinningEffects = false;
    }
  }

  public void DecreaseLines() {
    if (!spinning && !bonusGame && freeSpins == 0 && !displayPayTable && !isIncentivizedPaneOpen) {
      if (lineCount == 1) {
        lineCount = lines.Length;
      } else {
        lineCount --;
      }

      SetVisuals(lineCount);
      displayWinningEffects = false;
    }
  }

  void GuiRefresh() {
    betsReadout.text = betAmounts[currentBet].ToString();
    totalBetsReadout.text = (betAmounts[currentBet]*lineCount).ToString();
    winingsReadout.text = currentWinnings.ToString();
    linesReadout.text = lineCount.ToString();

    if (freeSpins > 0 && !bonusGame) {
      freeSpinsGui.SetActive(true);
      freeSpinsReadout.text = "Free Spins " + freeSpins;
    } else {
      freeSpinsGui.SetActive(false);
    }
  }

  /// <summary>
  /// While the pay table is open, spinning and bet changes are blocked.
  /// </summary>
  public void PayTableButton() {
    if (!bonusGame && !isIncentivizedPaneOpen) {
      displayPayTable = !displayPayTable;
      payTable.SetActive(displayPayTable);
    }
  }

  /// <summary>
  /// Jumps to the top stake on every line, checks that cost against the balance, and spins.
  /// </summary>
  public void MaxBetButton() {
    if (!spinning && !bonusGame && freeSpins == 0 && !displayPayTable && !isIncentivizedPaneOpen && !timedInputLock && userData) {
      if (betAmounts[maxBet] * lines.Length <= userData.coins) {
        currentBet = maxBet;
        lineCount = lines.Length;
        Spin(betAmounts[currentBet] * lineCount);
      } else {
        Invoke("AskIncentivizedScore", .1f);
      }
    }
  }
}
