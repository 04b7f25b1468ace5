/*
 * Exercises the settings window from the menu and from a level through typed commands. It restarts
 * on the same PlayerPrefs file to show the values were saved, and it reads the SettingsSaveModel
 * JSON directly.
 */
using Peltalix.Tests;
using UnityEngine;
using Xunit;

// The settings window from the menu and the level, saved and read back, help tooltips.
public class SettingsTests
{
    [Fact]
    public void MenuSettingsAreSavedAndReadBackAfterRestart()
    {
        var game = new Game();
        string window = game.Run("click SettingsButton", "click ShowMistakesToggle", "show SettingsWindowPanel");
        Assert.Contains("ShowMistakesToggle toggle off", window);
        // With mistakes hidden, the delay input is not shown.
        Assert.DoesNotContain("MistakesDelayInput", window);
        game.Run("click ShowMistakesToggle", "type MistakesDelayInput 75", "click TrivialLinesToggle", "click AutoCloseToggle");
        // The typed 75 reads back as 60, so the delay is held to 60.
        Assert.Contains("input \"60\"", game.Run("show MistakesDelayInput"));
        Assert.Contains("No active", game.Run("click SettingsClose", "show SettingsWindow"));

        // Restart reuses PrefsPath, so the reads that follow see the saved settings.
        game = game.Restart();
        string read = game.Run("click SettingsButton", "show SettingsWindowPanel");
        Assert.Contains("ShowMistakesToggle toggle on", read);
        Assert.Contains("MistakesDelayInput input \"60\"", read);
        Assert.Contains("TrivialLinesToggle toggle off", read);
        Assert.Contains("AutoCloseToggle toggle off", read);

        // An empty entry becomes 0, both in the field and in the save.
        Assert.Contains("input \"0\"", game.Run("type MistakesDelayInput", "show MistakesDelayInput"));
        Assert.Contains("\"ShowMistakesDelay\":0,", PlayerPrefs.GetString("SettingsSaveModel"));
    }

    [Fact]
    public void LevelSettingsButtonOpensWindowHelpOpensTooltip()
    {
        var game = new Game();
        // In a level, the settings button sits in a foldout that must be opened first.
        game.Run("click Card_Tinny", "click Level_1", "wait 1", "click HideLinesButton", "click SettingsFoldout");
        Assert.Contains("SettingsWindowPanel", game.Run("click SettingsButton", "show SettingsWindow"));
        Assert.Contains("No active", game.Run("show SettingsGroup"));

        // Help plays its clip, which is logged by name, and opens a tooltip. Each background click
        // then closes one layer.
        Assert.Contains("[Video] AutoCloseHelpClip", game.Run("click AutoCloseHelp"));
        Assert.Contains("TooltipText \"Completed lines get their free cells crossed.\"", game.Run("show Tooltip"));
        Assert.Contains("No active", game.Run("click TooltipBackground", "show Tooltip"));
        Assert.Contains("No active", game.Run("click SettingsWindowBackground", "show SettingsWindow"));
    }
}
