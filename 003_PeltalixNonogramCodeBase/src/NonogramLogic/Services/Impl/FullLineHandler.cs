/*
 * Checks, after a cell changes, whether the row and the column through that cell now match the
 * stored solution, and marks each one that does as completed. The solution comes from the
 * NonogramData passed to Initialize. Before Initialize runs, IsLineFull returns false, so nothing
 * is marked. Line contents and index conversion come from the injected field.
 */
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Save;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.CanvasGrid;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.Interfaces;
using System.Linq;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Impl
{
    public class FullLineHandler : INonogramInitialize, IFullLineHandler
    {
        [Inject] 
        private IField _field;
        
        private NonogramData _nonogramData;

        public void Initialize(NonogramData nonogramData, NonogramSaveData saveData)
        {
            _nonogramData = nonogramData;
        }

        /// <summary>
        /// Row and column are checked separately, so one change can complete both lines.
        /// </summary>
        public void CheckFullLine(CellCanvas cellCanvas)
        {
            Vector2Int coord = cellCanvas.Coordinates;

            var row = _field.GetRowByIndexField(coord.y);
            if (IsLineFull(row, coord.x, coord.y, true))
            {
               MarkLineAsCompleted(row);
            }

            var col = _field.GetColumnByIndexField(coord.x);
            if (IsLineFull(col, coord.x, coord.y, false))
            {
                MarkLineAsCompleted(col);
            }
        }

        private bool IsLineFull(GridObject[] line, int x, int y, bool isRow)
        {
            if (line == null || line.Length == 0 || _nonogramData == null)
                return false;

            // Only cells are kept, so any hints in the line are dropped and index i lines up with
            // solution position i.
            var isolatedRow = line.OfType<CellCanvas>().ToArray();
            
            // The solution is indexed [x, y]. A row runs along dimension 0 at a fixed y, and a
            // column runs along dimension 1 at a fixed x.
            int[] gridLine = new int[isRow ? _nonogramData.Grid.GetLength(0) : _nonogramData.Grid.GetLength(1)];
            if (isRow)
            {
                // The field index is turned into a solution index before it is read, so the two
                // views can't drift apart.
                var realIndex = _field.GetNormalizedRowIndex(y);
                for (int i = 0; i < gridLine.Length; i++)
                    gridLine[i] = _nonogramData.Grid[i, realIndex];
            }
            else
            {
                var realIndex = _field.GetNormalizedColumnIndex(x);
                for (int i = 0; i < gridLine.Length; i++)
                    gridLine[i] = _nonogramData.Grid[realIndex, i];
            }
            
            for (int i = 0; i < isolatedRow.Length; i++)
            {
                // A crossed cell (-1) counts as empty (0), so it matches only an empty solution cell.
                if (Mathf.Max(isolatedRow[i].GetCellColorData, 0) != gridLine[i])
                {
                    return false; 
                }
            }
            
            return true; 
        }
        
        /// <summary>
        /// Fills the blanks of a solved line. Cells still empty or crossed (-1) whose IsEmpty is 0
        /// get empty data with a highlight animation. Colored cells are left as they are. Other
        /// grid objects in the line, such as hints, are set to their empty state.
        /// </summary>
        private void MarkLineAsCompleted(GridObject[] line)
        {
            foreach (var cell in line)
            {
                if (cell is CellCanvas cellCanvas)
                {
                    var nowData = cellCanvas.GetCellColorData;
                    if (( nowData == -1 ||
                         nowData == 0) &&
                        cell.IsEmpty == 0)
                    {
                        cellCanvas.SetData(CellData.GetEmptyCellData(), AnimationType.Highlight, false);
                    }

                }
                else if(cell.IsEmpty == 0)
                    cell.SetEmptyState(true);
            }
        }
    }
}
