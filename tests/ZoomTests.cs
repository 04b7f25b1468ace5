using System.Linq;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.CanvasGrid;
using Peltalix.Tests;
using UnityEngine;
using Xunit;

// Zoom buttons and the right-button drag move and scale the field, hints follow.
public class ZoomTests
{
    [Fact]
    public void ZoomScalesBetweenLimitsAndRightDragSnapsTo81()
    {
        var game = new Game();
        game.Run("click Card_Tinny", "click Level_1", "wait 1", "click HideLinesButton");
        Canvas canvas = Game.Get<Canvas>("FieldCanvas");
        var content = Game.Get<RectTransform>("Content");

        game.Run("click ZoomIn");
        Assert.Equal(1.2f, canvas.scaleFactor, 3);
        Assert.Equal(2.6f, Zoom(game, "ZoomIn", 10), 3);
        Assert.Equal(0.6f, Zoom(game, "ZoomOut", 12), 3);
        game.Run("click ZoomIn");

        // A left drag paints and leaves the field; a right drag moves it in whole cells (100 -> 81, -200 -> -162).
        game.Run("drag Cell_0_4 Cell_4_4");
        Assert.Equal(Vector2.zero, content.anchoredPosition);
        game.Run("scroll Viewport 100 -200");
        Assert.Equal(new Vector2(81, -162), content.anchoredPosition);

        // Row hints stay in line with their row, column hints with their column.
        Transform row = Game.Find("RowHints").transform.GetChild(0);
        Transform column = Game.Find("ColumnHints").transform.GetChild(0);
        Vector3 cell = Game.Find("Cell_0_0").transform.position;
        Assert.Equal(cell.y, row.position.y, 1);
        Assert.Equal(cell.x, column.position.x, 1);
        game.Run("scroll Viewport -600 0");
        // Moved past the screen's left edge, the row hints stay on screen over the grid.
        Assert.True(Game.Find("Cell_0_0").transform.position.x < 0 && row.position.x > 0);
    }

    [Fact]
    public void AHintKeptOverTheGridIsTappedNotTheCellUnderIt()
    {
        var game = new Game();
        game.Run(new[] { "click Card_Tinny", "click Level_1", "wait 1", "click HideLinesButton" }.Concat(Enumerable.Repeat("click ZoomIn", 10))
            .Append("tap ColumnHints/Hint[2,0]").ToArray());
        Assert.Equal(0, Game.Get<CellCanvas>("Cell_2_2").GetCellColorData);
        Assert.Equal(1, Game.Find("ColumnHints").GetComponentsInChildren<HintCanvas>().Single(h => h.name == "Hint[2,0]").IsEmpty);
    }

    private static float Zoom(Game game, string button, int times)
    {
        game.Run(Enumerable.Repeat("click " + button, times).ToArray());
        return Game.Get<Canvas>("FieldCanvas").scaleFactor;
    }
}
