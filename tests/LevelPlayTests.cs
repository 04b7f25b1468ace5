/*
 * Plays built-in levels through Game.Run scripts and checks what the field shows: hint lines,
 * separators and the preview. It also covers painting, erasing and crossing cells, the auto-close
 * of finished lines, the trivial-lines offer, and the mistakes popup with its settings. Looks
 * turns the "show" output of cells and hints into a fill RGB, x for crossed or - for open, so a
 * board state compares as one string. Heart opens Tinny's Level_1 with the trivial-lines offer
 * declined, and several tests start from it.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Peltalix.Player;
using Peltalix.Tests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Playing a level (field, paint, auto-close, trivial lines, mistakes) through the start.
public class LevelPlayTests
{
    /// <summary>
    /// The default fill's RGB, the same as the custom grid's #C5B490FF.
    /// </summary>
    private const string Tan = "C5B490";

    [Fact]
    public void FieldShowsHintsPerLineSeparatorsAndPreview()
    {
        var game = new Game();
        // Apple 10x10, two colours: hints listed nearest the grid first.
        string field = game.Run("click Card_Small", "click Level_2", "wait 1", "show");
        string rows = game.Run("show RowHints"), columns = game.Run("show ColumnHints");
        // Row 2 lists three runs, with the one nearest the grid first.
        Assert.Equal("D92626 2, 339933 1, D92626 3", Line(rows, 2));
        Assert.Equal("D92626 10", Line(rows, 4));
        Assert.Equal("D92626 7, 339933 3", Line(columns, 5));
        Assert.Equal("D92626 3", Line(columns, 9));
        Assert.Contains("VerticalSeparator_5 image", field);
        Assert.Contains("HorizontalSeparator_5 image", field);
        Assert.DoesNotContain("TrivialLinesPopup", field);
        // Each divider sits in the gap after the fifth cell.
        Assert.Equal((Center("Cell_4_0").x + Center("Cell_5_0").x) / 2, Center("VerticalSeparator_5").x, 1);
        Assert.Equal((Center("Cell_0_4").y + Center("Cell_0_5").y) / 2, Center("HorizontalSeparator_5").y, 1);

        Assert.Contains("FieldPreview picture 10x10", field);
        game.Run("tap Cell_0_4");
        var preview = (Texture2D)Game.Get<RawImage>("FieldPreview").texture;
        // Texture rows run bottom-up, so Cell_0_4 of a 10-high grid is row 10 - 1 - 4 = 5, at
        // index 5 * width + 0; D92626 is (217, 38, 38).
        Assert.Equal(new Color32(217, 38, 38, 255), preview.GetPixels32()[5 * preview.width]);
    }

    [Fact]
    public void TapAndDragPaintEraserErasesSwitchCrossesHintToggles()
    {
        var game = new Game();
        game.Run("click Card_Small", "click Level_2", "wait 1");
        Assert.Contains("[Sound] Click1", game.Run("tap Cell_0_4"));
        // Swatch_2 paints green, and the drag fills every cell from Cell_5_0 to Cell_5_2.
        game.Run("click Swatch_2", "drag Cell_5_0 Cell_5_2");
        Assert.Equal("D92626 339933 339933 339933", Looks(game, "Cell_0_4", "Cell_5_0", "Cell_5_1", "Cell_5_2"));

        // Swatch_3 erases Cell_5_1; DrawSwitch then turns taps into crosses.
        game.Run("click Swatch_3", "tap Cell_5_1", "click DrawSwitch", "tap Cell_0_0");
        Assert.Equal("- x", Looks(game, "Cell_5_1", "Cell_0_0"));
        // Tapping a row hint crosses only that hint and plays a click; the column hint with the
        // same index stays open, and a second tap opens it again.
        Assert.Contains("[Sound] Click1", game.Run("tap RowHints/Hint[3,0]"));
        Assert.Equal("x -", Looks(game, "RowHints/Hint[3,0]", "ColumnHints/Hint[3,0]"));
        game.Run("tap RowHints/Hint[3,0]");
        Assert.Equal("-", Looks(game, "RowHints/Hint[3,0]"));
    }

    [Fact]
    public void MatchedRowAndColumnGetFreeCellsAndHintsCrossed()
    {
        Game game = Heart();
        // Row 0 fills at x 1 and 3; once both are painted, the rest of the row and both of its
        // hints are crossed.
        game.Run("tap Cell_1_0", "tap Cell_3_0");
        Assert.Equal("x x x x x", Looks(game, "Cell_0_0", "Cell_2_0", "Cell_4_0", "RowHints/Hint[0,0]", "RowHints/Hint[0,1]"));
        // Filling y 1..2 completes column 0: its lower cells and its hint are crossed, while row
        // 1's hint stays open.
        game.Run("drag Cell_0_1 Cell_0_2");
        Assert.Equal("x x x -", Looks(game, "Cell_0_3", "Cell_0_4", "ColumnHints/Hint[0,0]", "RowHints/Hint[1,0]"));

        // A wrong cell keeps the line open.
        game.Run("tap Cell_1_4", "tap Cell_2_4");
        // The wrong cell in row 4 stops the rest of the row from being crossed.
        Assert.Equal("- -", Looks(game, "Cell_3_4", "RowHints/Hint[4,0]"));
    }

    [Fact]
    public void CrossedCellTheSolutionFillsKeepsTheLineOpen()
    {
        Game game = Heart();
        // The cross on Cell_2_4, which the solution fills, stays, so filling y 1..3 leaves column
        // 2 open.
        game.Run("click DrawSwitch", "tap Cell_2_4", "click DrawSwitch", "drag Cell_2_1 Cell_2_3");
        Assert.Equal("- -", Looks(game, "Cell_2_0", "ColumnHints/Hint[2,0]"));
    }

    [Fact]
    public void TrivialLinesPopupFillsLinesWithOnePlacement()
    {
        var game = new Game();
        // Tinny's Level_2 is Arrow, and opening it offers the popup.
        Assert.Contains("TrivialLinesPopup", game.Run("click Card_Tinny", "click Level_2", "wait 1", "show Windows"));
        game.Run("click ShowLinesButton", "wait 3");
        // Arrow: row 2 (1 1 1) and column 2 (5) have one placement; the rest stays open.
        Assert.Equal($"{Tan} x {Tan} x {Tan} x x x", Looks(game, "Cell_0_2", "Cell_1_2", "Cell_2_2", "Cell_3_2", "Cell_4_2",
            "RowHints/Hint[2,0]", "RowHints/Hint[2,2]", "ColumnHints/Hint[2,0]"));
        // Column 2 ends fully filled, while row 1 and Cell_0_0 stay open.
        Assert.Equal($"{Tan} {Tan} - - -", Looks(game, "Cell_2_0", "Cell_2_4", "Cell_1_1", "Cell_0_0", "RowHints/Hint[1,0]"));
    }

    [Fact]
    public void MistakesPopupAfterDelayHighlightFixesDontShowHoldsBack()
    {
        Game game = Heart();
        game.Run("click SettingsFoldout", "click SettingsButton", "type MistakesDelayInput 1", "click SettingsClose");
        // Cell_0_0 is a mistake, but the popup waits for the 1 s delay.
        Assert.DoesNotContain("MistakesPopup", game.Run("tap Cell_0_0", "show Windows"));
        Assert.Contains("MistakesPopup", game.Run("wait 1", "show Windows"));
        // Showing the mistakes turns the wrong fill into a cross.
        game.Run("click ShowMistakesButton");
        Assert.Equal("x", Looks(game, "Cell_0_0"));
        // The red highlight ends after 2 s and the cross gets its own colour back.
        Assert.Contains("Empty image #808080FF", game.Run("wait 2", "show Cell_0_0"));

        // DontShowToggle plus hide holds the popup back, so a further mistake gets no popup within
        // 5 s.
        game.Run("tap Cell_2_0", "wait 1", "click DontShowToggle", "click HideMistakesButton", "tap Cell_4_0");
        Assert.DoesNotContain("MistakesPopup", game.Run("wait 5", "show Windows"));
        // After 30 s in all, a new mistake brings the popup back within a second.
        game.Run("wait 25", "tap Cell_4_1");
        Assert.Contains("MistakesPopup", game.Run("wait 1", "show Windows"));
    }

    [Fact]
    public void HighlightedMistakesStayFixedAfterLeaving()
    {
        Game game = Heart();
        game.Run("click SettingsFoldout", "click SettingsButton", "type MistakesDelayInput 1", "click SettingsClose");
        game.Run("tap Cell_0_0", "wait 1", "click ShowMistakesButton", "click ExitButton", "wait 1", "click Card_Tinny", "click Level_1", "wait 1");
        // The fixed cell is still crossed after leaving and reopening the level.
        Assert.Equal("x", Looks(game, "Cell_0_0"));
    }

    [Fact]
    public void SettingsOff_NoTrivialLinesAutoCloseOrMistakesPopup()
    {
        var game = new Game();
        game.Run("click SettingsButton", "click ShowMistakesToggle", "click TrivialLinesToggle", "click AutoCloseToggle", "click SettingsClose");
        Assert.DoesNotContain("TrivialLinesPopup", game.Run("click Card_Tinny", "click Level_1", "wait 1", "show Windows"));
        // Row 0 is complete yet not closed, and Cell_0_4 is a mistake that raises no popup.
        game.Run("tap Cell_1_0", "tap Cell_3_0", "tap Cell_0_4");
        Assert.Equal("- -", Looks(game, "Cell_0_0", "RowHints/Hint[0,0]"));
        Assert.DoesNotContain("MistakesPopup", game.Run("wait 6", "show Windows"));
    }

    // Heart (Tinny's Level_1), fresh, with the trivial-lines offer declined.
    private static Game Heart()
    {
        var game = new Game();
        game.Run("click Card_Tinny", "click Level_1", "wait 1", "click HideLinesButton");
        return game;
    }

    // One line's hints from `show RowHints`/`show ColumnHints`: "RGB count", nearest the grid first.
    private static string Line(string shown, int line)
    {
        // Groups are the line index, the hint image's RGB without alpha, and the run count.
        return string.Join(", ", Regex.Matches(shown, @"Hint\[(\d+),\d+\] image #(\w{6})\w\w\s+Amount image #\w+ (\d+)")
            .Where(m => m.Groups[1].Value == line.ToString()).Select(m => m.Groups[2].Value + " " + m.Groups[3].Value));
    }

    // What each cell or hint shows: its fill's RGB, x when crossed, - when open.
    private static string Looks(Game game, params string[] names)
    {
        return string.Join(" ", names.Select(name =>
        {
            Match m = Regex.Match(game.Run("show " + name), @"Fill image #(\w{6})|Empty image");
            // A Fill match gives its RGB, a bare "Empty image" (crossed) gives x, and no match
            // gives -.
            return !m.Success ? "-" : m.Groups[1].Success ? m.Groups[1].Value : "x";
        }));
    }

    private static Vector2 Center(string name)
    {
        // Uses screen coordinates, so the separator tests compare positions as drawn.
        return PointerSimulator.ScreenCenter(Game.Find(name));
    }
}
