/*
 * Checks the player's saved state and user panel. It covers coins and level kept from one start to
 * the next, the climbing coin counter, level-ups, the settings panel, its link buttons and a key
 * shortcut. The Start helper restarts the whole program on scripted console input and returns
 * everything it printed, so one test can compare two starts.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class UserDataTests : SceneTest {
  string Start (string input) {
    Host.Unload();
    // Clearing the captured output makes the returned text hold only what this start printed.
    output.GetStringBuilder().Clear();
    System.Console.SetIn(new StringReader(input));
    Program.Main();
    return output.ToString();
  }

  [Fact]
  public void TheStartPlaysASpinAndTheNextStartKeepsItsCoinsAndLevel () {
    string folder = Directory.GetCurrentDirectory();
    // Runs in a fresh temporary working directory, which the finally block restores even when an
    // assert fails.
    Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
    try {
      string first = Start("SlotMachine SpinButton\nwait 13\n");
      Assert.StartsWith("coins 1,000  level 1  experience 0", Regex.Match(first, "coins .*").Value);
      Assert.Contains("Sound reelstop", first);
      Assert.Contains("Chartboost destroy", first);
      float coins = PlayerPrefs.GetFloat("Coins");

      string second = Start("UserData ResetUserData\n");
      // The second start shows the coins kept from the first and the 50 experience its spin
      // earned; ResetUserData then stores 1000 coins and 0 experience.
      Assert.StartsWith("coins " + coins.ToString("n0") + "  level 1  experience 50", Regex.Match(second, "coins .*").Value);
      Assert.Equal(1000f, PlayerPrefs.GetFloat("Coins"));
      Assert.Equal(0f, PlayerPrefs.GetFloat("Experience"));
    } finally {
      Directory.SetCurrentDirectory(folder);
    }
  }

  [Theory]
  [InlineData(50f, 100f)]
  [InlineData(200f, 150f)]
  [InlineData(600f, 250f)]
  public void CoinCounterClimbsFasterForABiggerGain (float gain, float speed) {
    user.AddCoins(gain, true);
    Do("wait 0.1");
    // Speed is coins a second, so after 0.1 s a gain of 50 shows 1000 + 100 / 10 = 1010, and a
    // gain of 600 shows 1025.
    Assert.Equal(1000f + speed / 10, user.fluxCoins, 2);
    Assert.True(user.coinsParticles.isPlaying);
    Assert.Contains("Sound coins", output.ToString());
  }

  [Fact]
  public void ReachingTheThresholdRaisesTheLevelAndPopsTheReadout () {
    Transform pop = user.levelReadout.transform.parent;
    // 999 of a 1000 threshold leaves level 1 at 0.999 progress; one more point raises the level
    // and resets progress to 0.
    user.AddExperience(999);
    Do("wait 0");
    Assert.Equal("1", user.levelReadout.text);
    Assert.Equal(0.999f, user.levelExpProgress.Value, 3);

    user.AddExperience(1);
    Do("wait 0.25");
    Assert.Equal("2", user.levelReadout.text);
    Assert.Equal(0f, user.levelExpProgress.Value);
    Assert.True(pop.localScale.x > 1.5f);
    Assert.Contains("Sound levelup", output.ToString());

    Do("wait 1");
    Assert.Equal(1f, pop.localScale.x);
    // Level 2 also takes 1000 points to pass.
    user.AddExperience(999);
    Do("wait 0");
    Assert.Equal("2", user.levelReadout.text);
    user.AddExperience(1);
    Do("wait 0");
    Assert.Equal("3", user.levelReadout.text);
  }

  [Fact]
  public void SettingsShowAndHideButNotInABonusRound () {
    Do("UserData SettingsClick");
    Assert.True(user.settingsPanel.activeSelf);
    Do("UserData SettingsClick");
    Assert.False(user.settingsPanel.activeSelf);
    machine.bonusGame = true;
    // During a bonus round the click leaves the panel closed.
    Do("UserData SettingsClick");
    Assert.False(user.settingsPanel.activeSelf);
  }

  [Fact]
  public void LinksOpenTheSettingsAddresses () {
    Do("UserData ButtonHereClick");
    Do("UserData ButtonUnityClick");
    Do("UserData ButtonHomeClick");
    Assert.Contains("Open URL https://example.com/review\nOpen URL https://example.com/more\nOpen URL https://example.com/\n", output.ToString());
  }

  [Fact]
  public void KeyEightAdds20Coins () {
    Do("key Alpha8");
    Do("wait 0");
    Assert.Equal(1020f, user.coins);
  }
}
