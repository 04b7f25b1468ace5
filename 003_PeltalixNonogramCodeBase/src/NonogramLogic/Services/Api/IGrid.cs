/*
 * Exposes an int grid and a matching CellCanvas grid, both two-dimensional, with an OnGenerated
 * event.
 */
using System;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.CanvasGrid;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api
{
    public interface IGrid
    {
        event Action OnGenerated;

        int[,] RawGrid { get; }

        CellCanvas[,] CellsGrid { get; }
    }
}
