/*
 * Declares access to a two-dimensional grid: a raw integer matrix, a matrix of GridObject values,
 * and lookups of whole rows, whole columns or single cells by coordinates. An event announces
 * generation, and separate methods normalize row and column indices.
 */
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.CanvasGrid;
using System;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.Interfaces
{
    public interface IField
    {
        public event Action OnGenerated;

        public int[,] GetRawData { get; }
        public GridObject[,] GridObjects { get; }
        
        /// <summary>
        /// Two lookup families sit side by side: the IndexField variants and plain GetRow and
        /// GetColumn.
        /// </summary>
        GridObject[] GetColumnByIndexField(int column);
        GridObject[] GetRowByIndexField(int row);
        GridObject GetGridObjectByIndexField(Vector2Int coordinates);
        GridObject[] GetColumn(int column);
        GridObject[] GetRow(int row);
        int GetNormalizedColumnIndex(int column);
        int GetNormalizedRowIndex(int row);
    }
}
