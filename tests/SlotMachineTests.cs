/*
 * Plays the slot machine through Do commands and checks the rules the player sees: what a spin
 * costs and pays, how taps stop reels, and how bet and line counts wrap. It also covers the pay
 * table, refill and free-spin panes, the bonus round and the readouts. Force is given an icon name
 * and reel indexes before a spin, QuickSpin runs one, and results are read from machine, user and
 * the captured output. Coins start at 1000 and the bet starts at 10 on each of five lines, so a
 * plain spin costs 50.
 */
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SlotMachineTests : SceneTest {
  [Fact]
  public void SpinTakesTheBetAndPaysTheWinningLinesWhenTheLastReelStops () {
    Force("Bell", 0, 1, 2, 3, 4);
    Do("SlotMachine SpinButton");
    // The second press during the spin takes no second bet: 1000 − 5 × 10 = 950.
    Do("SlotMachine SpinButton");
    Assert.Equal(950f, user.coins);
    Assert.Equal("50", user.levelExpReadout.text);

    Do("wait 5");
    Assert.False(machine.reels[0].spinning);
    Assert.True(machine.reels[4].spinning);
    Assert.Equal("0", machine.winingsReadout.text);

    Do("wait 8");
    // Five Bell on each of the five lines: 50 x 10 a line.
    Assert.Equal("2500", machine.winingsReadout.text);
    // 950 left after the bet plus the 2500 won gives 3450.
    Assert.Equal(3450f, user.coins);
    // Sixty single frames of the fifth line's visibility must show both states, so the winning
    // line blinks.
    bool[] blink = Enumerable.Range(0, 60).Select(i => { Do("wait 0"); return machine.lines[4].lineParent.activeSelf; }).ToArray();
    Assert.Contains(true, blink);
    Assert.Contains(false, blink);
  }

  [Fact]
  public void TapStopsTheLeftmostRunningReelUnlessAnAdIsUp () {
    Do("SlotMachine SpinButton");
    Do("click");
    Assert.Equal(new[] { false, true }, machine.reels.Take(2).Select(r => r.spinning));
    Do("click");
    Assert.Equal(new[] { false, false, true }, machine.reels.Take(3).Select(r => r.spinning));

    // With input locked, the click leaves the third reel running.
    AdManager.singleton.lockInput = true;
    Do("click");
    Assert.True(machine.reels[2].spinning);
  }

  [Fact]
  public void BetPerLineWrapsBothWaysAndIsRefusedWhileBusy () {
    Do("SlotMachine IncreaseBet");
    Do("SlotMachine IncreaseBet");
    Do("SlotMachine IncreaseBet");
    Assert.Equal("25", machine.betsReadout.text);
    // Three raises reach 25, the top; one more wraps to 1, and lowering from 1 wraps back to 25.
    Do("SlotMachine IncreaseBet");
    Assert.Equal("1", machine.betsReadout.text);
    Do("SlotMachine DecreaseBet");
    Assert.Equal("25", machine.betsReadout.text);

    Do("SlotMachine PayTableButton");
    // The raise is refused while the pay table is shown, and the lowering while the reels spin, so
    // the bet stays 25.
    Do("SlotMachine IncreaseBet");
    Do("SlotMachine PayTableButton");
    Do("SlotMachine SpinButton");
    Do("SlotMachine DecreaseBet");
    Assert.Equal("25", machine.betsReadout.text);
  }

  [Fact]
  public void LinesWrapBothWaysAndShowTheLinesBetOn () {
    Do("SlotMachine IncreaseLines");
    Assert.Equal("1", machine.linesReadout.text);
    Assert.Equal(new[] { true, false, false, false, false }, machine.lines.Select(l => l.lineParent.activeSelf));
    Do("SlotMachine DecreaseLines");
    Assert.Equal("5", machine.linesReadout.text);
    Assert.All(machine.lines, l => Assert.True(l.lineParent.activeSelf));
  }

  [Fact]
  public void MaxBetBets25OnEveryLineAndSpins () {
    // Lines drop to 4 first, yet max bet spends 25 × 5 = 125, so it restores all five lines.
    Do("SlotMachine DecreaseLines");
    Do("SlotMachine MaxBetButton");
    Assert.True(machine.spinning);
    Assert.Equal(875f, user.coins);
    Assert.Contains("bet 25  lines 5  total bet 125", SlotsGame2D.Screen());
  }

  [Fact]
  public void PayTableShowsAndHidesAndRefusesSpinsWhileShown () {
    Do("SlotMachine PayTableButton");
    Assert.True(machine.payTable.activeSelf);
    Do("SlotMachine SpinButton");
    Assert.False(machine.spinning);
    Do("SlotMachine PayTableButton");
    Assert.False(machine.payTable.activeSelf);
  }

  [Theory]
  [InlineData("SpinButton", 49f)]
  [InlineData("MaxBetButton", 124f)]
  public void TooFewCoinsOpenTheRefillPaneThatPlaysTheVideoAdAndRefills (string button, float coins) {
    // One coin short in each case: 49 against a 50 spin, 124 against a 125 max bet; after the zero
    // wait user.coins matches the stored value.
    PlayerPrefs.SetFloat("Coins", coins);
    Do("wait 0");
    Do("SlotMachine " + button);
    Do("wait 0.1");
    Assert.True(machine.incentivizedPane.activeSelf);
    Assert.False(machine.spinning);
    Assert.Equal(coins, user.coins);

    Do("SlotMachine CloseIncentivizedPanel");
    Do("wait 3.5");
    Assert.False(machine.incentivizedPane.activeSelf);
    Assert.Contains("Vungle video ad", output.ToString());
    Assert.Equal(1000f, user.coins);
  }

  [Theory]
  [InlineData(3, "Free Spins 10")]
  [InlineData(4, "Free Spins 20")]
  [InlineData(5, "Free Spins 30")]
  public void ScattersOnTheLineBetOnGiveFreeSpinsThatStartThemselvesForFree (int scatters, string readout) {
    Do("SlotMachine IncreaseLines");
    Force("Seven", 0, 1, 2, 3, 4);
    Force("Scatter", Enumerable.Range(0, scatters).ToArray());
    QuickSpin();
    Assert.Equal(readout, machine.freeSpinsReadout.text);
    Assert.True(machine.freeSpinsGui.activeSelf);
    Assert.False(machine.lines[1].winner);

    // The next spin starts on its own within two seconds, costs nothing and changes the free-spin
    // count.
    float coins = user.coins;
    Do("wait 2");
    Assert.True(machine.spinning);
    Assert.Equal(coins, user.coins);
    Assert.NotEqual(readout, machine.freeSpinsReadout.text);
  }

  [Fact]
  public void ThreeBonusStartOneBonusRoundOfThreePicksThatIsPaid () {
    Force("Bonus", 0, 1, 2);
    Force("Seven", 3, 4);
    QuickSpin();
    Do("wait 1");
    Assert.True(machine.bonusGame);
    Assert.True(machine.bonusWord.activeSelf);

    Do("click");
    Do("click");
    Assert.True(machine.bonusGame);
    Do("click");
    Assert.False(machine.bonusGame);
    Assert.False(machine.bonusWord.activeSelf);
    Assert.Single(Regex.Matches(output.ToString(), "ShowBonusWord"));
    Assert.Equal(3, Regex.Matches(output.ToString(), "Bonus pick").Count);
    // The five lines pay 2 x 10 each; the picks 10 to 100 each.
    Do("wait 0");
    float winnings = float.Parse(machine.winingsReadout.text);
    // Summed, that is 100 + 30 = 130 up to 100 + 300 = 400, and coins are 950 after the 50 bet
    // plus the win.
    Assert.InRange(winnings, 130f, 400f);
    Assert.Equal(950f + winnings, user.coins);
  }

  [Theory]
  [InlineData("Bell Bell Bell Cherry Cherry", "500")]
  [InlineData("Cherry Bell Cherry Seven Bar", "100")]
  [InlineData("Cherry Bell Seven Bar Scatter", "0")]
  public void ALinePaysTheHighestCountReached (string icons, string winnings) {
    // Each word goes to its own reel, left to right.
    string[] reels = icons.Split(' ');
    for (int r = 0; r < 5; r++) {
      Force(reels[r], r);
    }
    QuickSpin();
    // With 10 bet on each of five lines, 500 is ten times the bet on every line and 100 is twice
    // it.
    Assert.Equal(winnings, machine.winingsReadout.text);
  }

  [Fact]
  public void EverySlotOfAReelCanLandInTheMiddleRow () {
    // faceIcons and PopulateFaceIcons are private, so they are reached by reflection.
    BindingFlags own = BindingFlags.Instance | BindingFlags.NonPublic;
    int[] face = (int[])typeof(SlotMachine).GetField("faceIcons", own).GetValue(machine);
    ReelInfo reel = machine.reels[0];
    // Repopulates until reel 0 lands on slot 8, giving up after 500 tries, in which case the
    // assert below fails.
    for (int i = 0; i < 500 && reel.selectedSlot != 8; i++) {
      typeof(SlotMachine).GetMethod("PopulateFaceIcons", own).Invoke(machine, null);
    }
    Assert.Equal(8, reel.selectedSlot);
    // Slots 7, 8 and 0: the three-icon window wraps past the last slot to the first.
    Assert.Equal(new[] { reel.slotOrder[7].ID, reel.slotOrder[8].ID, reel.slotOrder[0].ID }, face.Take(3));
  }

  [Fact]
  public void SetCoinsToZeroShowsTheDropAtOnce () {
    Do("SlotMachine SetCoinsToZero");
    Assert.Equal("0", user.coinsReadout.text);
  }

  [Fact]
  public void EscapeQuits () {
    Do("key Escape");
    Assert.True(Host.quitRequested);
  }

  [Fact]
  public void ReadoutsShowTheBetLinesTotalAndWinnings () {
    Do("SlotMachine IncreaseBet");
    // One raise takes the bet from 10 to 15, so the total is 15 × 5 = 75.
    Assert.Contains("bet 15  lines 5  total bet 75  winnings 0", SlotsGame2D.Screen());
  }
}
