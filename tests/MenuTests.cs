/*
 * Plays the game through typed command scripts and searches the text that each Game.Run prints,
 * with a few checks on live objects and on the saved PlayerPrefs JSON. SolveHeart is a shared
 * script that wins Tinny's first level and returns to the menu; tests use it whole or sliced.
 * Saved reads the raw save string, and Children lists the names of an object's direct children in
 * order.
 */
using System.Linq;
using Peltalix.Player;
using Peltalix.Tests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The path (menu, level list, level, paint, win, back), the cards, the level list and a level start, through the start.
public class MenuTests
{
    // Heart (Tinny's Level_1) painted column by column, then back to the menu by the win popup.
    private static readonly string[] SolveHeart =
    {
        "click Card_Tinny", "click Level_1", "wait 1", "click HideLinesButton", "drag Cell_1_0 Cell_1_3", "drag Cell_2_1 Cell_2_4",
        "drag Cell_3_0 Cell_3_3", "drag Cell_0_1 Cell_0_2", "drag Cell_4_1 Cell_4_2", "wait 1", "click WinMenuButton", "wait 1"
    };

    [Fact]
    public void CardLevelPaintWinAndBackShowsThePicture()
    {
        var game = new Game();
        Assert.Contains("CategoryName \"Tinny\"", game.Run("show MainScreen"));
        // An unsolved level shows its name masked with asterisks.
        Assert.Contains("LevelName \"*****\"", game.Run("click Card_Tinny", "show Level_1"));

        // Skip(1) drops the card click already run, and Take(9) stops at the wait after the last
        // drag, so the win popup is still open for show.
        Assert.Contains("WinPreview picture 5x5", game.Run(SolveHeart.Skip(1).Take(9).Append("show WinPopup").ToArray()));

        Assert.Contains("MainScreen", game.Run("click WinMenuButton", "wait 1", "show Windows"));
        string item = game.Run("click Card_Tinny", "show Level_1");
        // Once the level is solved, its item shows the picture and its real name.
        Assert.Contains("LevelPreview picture 5x5", item);
        Assert.Contains("LevelName \"Heart\"", item);
    }

    [Fact]
    public void OneCardPerNonEmptyBucketOpensItsLevels()
    {
        var game = new Game();
        // Cards come in bucket order, one per non-empty bucket.
        Assert.Equal(new[] { "Card_Tinny", "Card_Small", "Card_Normal" }, Children("Categories"));
        Assert.Contains(Game.Find("Card_Small").GetComponentInChildren<RawImage>().texture.width, new[] { 8, 10 });

        // Buckets are (previous, current] cells: 8x6 and 10x10 are Small, 5x5 is not.
        string small = game.Run("click Card_Small", "show LevelsItems");
        Assert.Contains("\"6 x 8\"", small);
        Assert.Contains("\"10 x 10\"", small);
        Assert.DoesNotContain("\"5 x 5\"", small);
        // Exactly the two Small levels are listed.
        Assert.Equal(2, Children("LevelsItems").Length);
    }

    [Fact]
    public void ItemsShowQuestionMarkThenProgressAndBackReturns()
    {
        var game = new Game();
        game.Run("click Card_Tinny");
        // With no progress, the preview is 16 pixels square rather than the level's 5-wide grid.
        Assert.Contains("LevelPreview picture 16x16", game.Run("show Level_2"));

        // Arrow: the top cell of its full column painted, then the list again.
        game.Run("click Level_2", "wait 1", "click HideLinesButton", "tap Cell_2_0", "click ExitButton", "wait 1", "click Card_Tinny");
        Assert.Contains("LevelName \"*****\"", game.Run("show Level_2"));
        var texture = (Texture2D)Game.Find("Level_2").GetComponentInChildren<RawImage>().texture;
        Color32[] pixels = texture.GetPixels32();
        Assert.Equal(5, texture.width);
        // Texture rows start at the bottom, so the top cell of column 2 is pixel 4 * 5 + 2 = 22.
        // Only that pixel has this colour.
        Assert.Equal(new Color32(0xC5, 0xB4, 0x90, 255), pixels[4 * 5 + 2]);
        Assert.Single(pixels, p => p.r == 0xC5);

        game.Run("click LevelsBack");
        Assert.True(Game.Find("MainScreen").activeSelf);
        Assert.False(Game.Find("SelectLevelWindow").activeSelf);
    }

    [Fact]
    public void ShadeFadesInThenTheLevelLoadsWithThatPuzzle()
    {
        var game = new Game();
        game.Run("click Card_Small");
        PointerSimulator.Click(Game.Find("Level_1"));
        EngineHost.RunFrames(10);
        // Ten frames after the direct click, the shade is part-way in and the menu still exists.
        Assert.InRange(Game.Get<Image>("ShadeImage").color.a, 0.1f, 0.9f);
        Assert.NotNull(Game.Find("MainScreen"));

        game.Run("wait 1");
        Assert.Null(Game.Find("MainScreen"));
        // The puzzle is 8 wide and 6 tall: Cell_7_5 exists, while Cell_8_0 and Cell_0_6 do not.
        Assert.NotNull(Game.Find("Cell_7_5"));
        Assert.Null(Game.Find("Cell_8_0"));
        Assert.Null(Game.Find("Cell_0_6"));
    }

    [Fact]
    public void CompletedLevel_ViewKeepsTheSaveRestartDeletesIt()
    {
        var game = new Game();
        game.Run(SolveHeart);
        game.Run("click Card_Tinny", "click Level_1");
        // A solved level asks for confirmation instead of opening its field.
        Assert.True(Game.Find("ConfirmationStartLevel").activeSelf);
        Assert.Null(Game.Find("Cell_0_0"));

        Assert.Contains("Fill", game.Run("click ViewButton", "wait 1", "show Cell_1_0"));
        Assert.Contains("\"Completed\":true", Saved());

        game.Run("click ExitButton", "wait 1", "click Card_Tinny", "click Level_1");
        PointerSimulator.Click(Game.Find("RestartButton"));
        // Restart removes this text from the save, and the reloaded field has no fill.
        Assert.DoesNotContain("725d878c", Saved());
        Assert.DoesNotContain("Fill", game.Run("wait 1", "show Cell_1_0"));
    }

    private static string Saved()
    {
        return PlayerPrefs.GetString("NonogramSaveModel");
    }

    private static string[] Children(string name)
    {
        // Enumerating a Transform yields only its direct children, in sibling order.
        return Game.Find(name).transform.Cast<Transform>().Select(t => t.name).ToArray();
    }
}
