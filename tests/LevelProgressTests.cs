/*
 * Checks hints, undo, save-and-resume and the win flow by playing levels through Game.Run, reading
 * both the live CellCanvas components and the NonogramSaveModel PlayerPrefs JSON. Cells walks a
 * solution grid indexed [x, y] and pairs each value with its cell. A cell's GetCellColorData is 0
 * when open, -1 when crossed, and otherwise the painted colour index. Saved picks one level's save
 * by Id; Heart and House are the Ids of Tinny's Level_1 and Small's Level_1.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Save;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.CanvasGrid;
using Peltalix.Nonogram.CodeBase.SharedData;
using Peltalix.Tests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Hints, undo, save and resume, win, through the start.
public class LevelProgressTests
{
    private const string Heart = "725d878c-f1bb-4529-b541-5dc97219c4d1";
    private const string House = "e91a02b1-746e-4f7a-93aa-9ccb1041db36";

    [Fact]
    public void HintRevealsThreeSolutionCellsCountsDownSavedAndStopsAtZero()
    {
        var game = new Game();
        string[] open = { "click Card_Small", "click Level_1", "wait 1", "click HideLinesButton" };
        game.Run(open);
        int[,] solution = GlobalSharedData.SelectedNonogram.Grid;

        // The counter starts at 10, so one hint leaves 9.
        Assert.Contains("HintAmount \"9\"", game.Run("click HintButton", "show HintButton"));
        // Exactly three cells change, each to its solution colour, or to a cross (-1) where the
        // solution is empty.
        var revealed = Cells(solution).Where(c => c.cell.GetCellColorData != 0).ToList();
        Assert.Equal(3, revealed.Count);
        Assert.All(revealed, c => Assert.Equal(c.solved, c.cell.GetCellColorData == -1 ? 0 : c.cell.GetCellColorData));

        // Ten more clicks ask for more than the nine left; the counter stops at 0, and that is
        // saved.
        game.Run(Enumerable.Repeat("click HintButton", 10).ToArray());
        Assert.Equal(0, Saved(House).HintsAmount);
        game = game.Restart();
        Assert.Contains("HintAmount \"0\"", game.Run(open.Append("show HintButton").ToArray()));
        Assert.False(Game.Get<Button>("HintButton").interactable);
    }

    // Tall 2x10: a column run (along x) is longer than the width, so it is skipped, never thrown, and spends no hint.
    [Fact]
    public void HintsOnANarrowPuzzleNeverThrowAndASkippedOneIsNotSpent()
    {
        var game = new Game();
        string shown = game.Run(new[] { "click CreateButton", "type NameInput Tall", "type WidthInput 2", "type HeightInput 10", "click GenerateButton",
            "wait 1", "click SaveButton", "wait 1", "click Card_Tinny", "click Level_3", "wait 1", "click HideLinesButton" }
            .Concat(Enumerable.Repeat("click HintButton", 10)).Append("show HintButton").ToArray());
        Assert.DoesNotContain("Exception", shown);
        // Each skipped hint logs "Amount hint bigger" and keeps its charge, so from 10 the number
        // left equals the skips, e.g. 4 skipped and 6 spent leaves "4".
        int skipped = Regex.Matches(shown, "Amount hint bigger").Count;
        Assert.Contains($"HintAmount \"{skipped}\"", shown);
    }

    [Fact]
    public void UndoRestoresThePreviousBoardAndTurnsOffWhenNothingIsLeft()
    {
        var game = new Game();
        game.Run("click Card_Tinny", "click Level_1", "wait 1", "click HideLinesButton");
        var undo = Game.Get<Button>("UndoButton");
        Assert.False(undo.interactable);

        // Undo reverts only the last tap, and the save follows the board.
        game.Run("tap Cell_0_1", "tap Cell_1_1", "click UndoButton");
        Assert.Equal(1, Color(0, 1));
        Assert.Equal(0, Color(1, 1));
        Assert.Equal(1, Saved(Heart).GetOnlyFieldGrid(2, 1)[0, 1]);
        Assert.True(undo.interactable);

        // The second undo clears the first tap, and with nothing left the button turns off.
        game.Run("click UndoButton");
        Assert.Equal(0, Color(0, 1));
        Assert.Equal(0, Saved(Heart).GetOnlyFieldGrid(2, 1)[0, 1]);
        Assert.False(undo.interactable);
    }

    [Fact]
    public void UndoAfterHintsAndAStrokeRestoresTheHintedBoard()
    {
        var game = new Game();
        game.Run("click Card_Tinny", "click Level_2", "wait 1", "click HideLinesButton", "click HintButton", "click HintButton");
        // Hints count as undoable steps.
        Assert.True(Game.Get<Button>("UndoButton").interactable);
        var cells = Cells(GlobalSharedData.SelectedNonogram.Grid).Select(c => c.cell).ToList();
        int[] hinted = cells.Select(c => c.GetCellColorData).ToArray();
        // Taps the first open cell; undo then returns exactly the hinted board.
        game.Run("tap " + cells.First(c => c.GetCellColorData == 0).name, "click UndoButton");
        Assert.Equal(hinted, cells.Select(c => c.GetCellColorData));
    }

    [Fact]
    public void ExitAndComeBackRestoresTheBoard()
    {
        var game = new Game();
        // Paints Cell_0_1, crosses Cell_0_0 and the first row hint, then leaves and reopens the
        // level.
        game.Run("click Card_Tinny", "click Level_1", "wait 1", "click HideLinesButton", "tap Cell_0_1", "click DrawSwitch", "tap Cell_0_0",
            "tap RowHints/Hint[0,0]", "click ExitButton", "wait 1", "click Card_Tinny", "click Level_1", "wait 1");
        Assert.Equal(1, Color(0, 1));
        Assert.Equal(-1, Color(0, 0));
        // The crossed row hint comes back with IsEmpty 1.
        Assert.Equal(1, Game.Find("RowHints").GetComponentInChildren<HintCanvas>().IsEmpty);
        // A resumed level doesn't offer the trivial lines again.
        Assert.False(Game.Find("TrivialLinesPopup").activeSelf);
    }

    [Fact]
    public void SolvedBoardIsSavedCompletedShowsThePictureAndNextTakesTheClosestSize()
    {
        var game = new Game();
        game.Run("click Card_Small", "click Level_1", "wait 1", "click HideLinesButton");
        int[,] solution = GlobalSharedData.SelectedNonogram.Grid;
        // Painting every filled solution cell wins the level.
        game.Run(Cells(solution).Where(c => c.solved > 0).Select(c => "tap " + c.cell.name).ToArray());

        Assert.True(Saved(House).Completed);
        Assert.True(Game.Find("WinPopup").activeSelf);
        var picture = (Texture2D)Game.Get<RawImage>("WinPreview").texture;
        Color32[] pixels = picture.GetPixels32();
        Color32 fill = GlobalSharedData.SelectedNonogram.Palette[0];
        // The house is 8 wide and 6 high, so one blank row sits above and below it: y 0 lands in
        // texture row 6, and y 5 in row 1.
        Assert.Equal(8, picture.width);
        // The 8x6 house is centred in an 8x8 square, its rows flipped into texture rows.
        Assert.All(Cells(solution), c => Assert.Equal(c.solved > 0, pixels[(6 - c.y) * 8 + c.x].Equals(fill)));

        // Heart and Arrow (25 cells) are nearer in list order, Apple (100) is the smallest larger one.
        game.Run("click WinNextButton", "wait 1.5");
        // The next level is the 10x10 Apple.
        Assert.NotNull(Game.Find("Cell_9_9"));
        Assert.Null(Game.Find("Cell_10_0"));
    }

    private static IEnumerable<(int x, int y, int solved, CellCanvas cell)> Cells(int[,] solution)
    {
        // x is the outer loop and y the inner, matching the grid's [x, y] indexing.
        for (int x = 0; x < solution.GetLength(0); x++)
        {
            for (int y = 0; y < solution.GetLength(1); y++)
            {
                yield return (x, y, solution[x, y], Game.Get<CellCanvas>($"Cell_{x}_{y}"));
            }
        }
    }

    private static int Color(int x, int y)
    {
        return Game.Get<CellCanvas>($"Cell_{x}_{y}").GetCellColorData;
    }

    private static NonogramSaveData Saved(string id)
    {
        // Single fails unless the Id is saved exactly once.
        return JsonConvert.DeserializeObject<List<NonogramSaveData>>(PlayerPrefs.GetString("NonogramSaveModel")).Single(s => s.Id == id);
    }
}
