/*
 * Checks the daily reward panel through Game.Run scripts: which days are offered, claiming into
 * the coin and gem counters, and how the cycle moves on as days pass. NextDays shifts the game's
 * clock by setting MenuScene.Cheats.AdditionalDateTime to an offset from now, then reloads scene 0
 * so the menu reads the rewards again. Each offset replaces the previous one rather than adding to
 * it. Day objects are numbered from 0, so "Day 0" carries the DAY 1 label.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using Peltalix.DailyRewardSystem.Data;
using Peltalix.Player;
using Peltalix.Tests;
using TMPro;
using UnityEngine.SceneManagement;
using Xunit;

// The daily reward panel, claims, score counters and the cycle rules, through the start.
public class DailyRewardTests
{
    [Fact]
    public void Day1IsOfferedClaimedIntoTheCountersAndDay2ComesNextDay()
    {
        var game = new Game();
        string days = game.Run("show Days");
        // Day 0 is active with 100 coins, Day 2 shows 300 and 5 gems, and Day 6 is disabled and
        // carries the chest.
        Assert.Matches("(?s)Day 0 button image #FFFFFFFF DayActive.*\"100\".*DAY 1.*Day 2 .*\"300\".*Gem.*\"5\".*Day 6 .*DayDisabled\\s+CustomPreview .*Chest\\s+DayNumber \"DAY 7\"", days);
        Assert.Equal(1, Count(days, "DayActive"));

        game.Run("click ClaimButton");
        // Read straight after the claim, the counter is still counting up; 2 s later it reads 100
        // and the panel is closed.
        string counting = Text("CoinsText");
        game.Run("wait 2");
        Assert.False(Game.Find("DailyReward").activeSelf);
        Assert.NotEqual("100", counting);
        Assert.Equal("100", Text("CoinsText"));
        // The wallet is stored as a JSON string inside the prefs file, so its quotes appear
        // escaped.
        Assert.Contains("{\\\"Coins\\\":100,\\\"Gems\\\":0}", System.IO.File.ReadAllText(game.PrefsPath));

        game = game.Restart();
        Assert.False(Game.Find("DailyReward").activeSelf);
        Assert.Equal("100", Text("CoinsText"));

        days = NextDays(game, 1);
        Assert.Matches("(?s)Day 0 .*DayDisabled.*ReceivedMark.*Day 1 button image #FFFFFFFF DayActive", days);
        game.Run("click Day 1", "wait 2");
        Assert.Contains("ReceivedMark", game.Run("show Day 1"));
        // Day 1 adds 200, so 100 + 200 = 300.
        Assert.Equal("300", Text("CoinsText"));
    }

    [Fact]
    public void MissedDaysStayDueUnlessEveryDayIsRequiredAndAFinishedCycleStartsAgain()
    {
        var game = new Game();
        game.Run("click ClaimButton");
        // Two days on, the missed Day 1 and today's Day 2 are both due.
        Assert.Equal(2, Count(NextDays(game, 2), "DayActive"));
        game.Run("click DailyRewardBackground", "wait 2");
        // 600 = 100 + 200 + 300, so both due days were credited, along with Day 2's 5 gems.
        Assert.Equal("600", Text("CoinsText"));
        Assert.Equal("5", Text("GemsText"));

        // A week after a cycle of three claims, the cycle starts again.
        AssertNewCycle(NextDays(game, 7));

        game.Run("click ClaimButton");
        // The assets are made anew each session, so these settings end with this game.
        ((DailyRewardSystemData)typeof(MenuScene).GetField("_rewards", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).RequireClaimEveryDay = true;
        // With every day required, going from offset 7 to 9 skips a day and resets the cycle.
        AssertNewCycle(NextDays(game, 9));
    }

    // The tester moves the cheat clock on while the game runs; the menu reloads and asks the service again.
    private static string NextDays(Game game, int offset)
    {
        MenuScene.Cheats.AdditionalDateTime = TimeSpan.FromDays(offset);
        SceneManager.LoadScene(0);
        return game.Run("", "show Days");
    }

    // Only DAY 1 due and nothing received.
    private static void AssertNewCycle(string days)
    {
        Assert.Matches("Day 0 button image #FFFFFFFF DayActive", days);
        Assert.Equal(1, Count(days, "DayActive"));
        Assert.Equal(0, Count(days, "ReceivedMark"));
    }

    private static int Count(string text, string word)
    {
        // word is used as a regex pattern.
        return Regex.Matches(text, word).Count;
    }

    private static string Text(string name)
    {
        return Game.Get<TMP_Text>(name).text;
    }
}
