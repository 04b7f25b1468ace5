/*
 * Builds the nonogram's cells as UI objects under one parent arranged by a GridLayoutGroup, then
 * adds numbered separator lines every five cells. Initialize destroys the old children, creates
 * and injects one cell per coordinate, starts the separator coroutine, raises OnGenerated and
 * returns the cell array. The separators arrive one frame later as extra children of the same
 * parent. RawGrid reads each cell's color data back into an int array of the same shape, so it
 * needs Initialize to have run first.
 */
using System;
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.CanvasGrid
{
    public class NonogramCanvasGridGenerator : MonoBehaviour, IGrid
    {
        /// <summary>
        /// A separator goes before every fifth column and every fifth row; with a width of 12, that
        /// means columns 5 and 10.
        /// </summary>
        private const int SEPARATOR_INTERVAL = 5;
        private const float SEPARATOR_THICKNESS = 8f;

        [Inject] private DIContainer _container;
        [SerializeField] private CellCanvas _cellPrefab;
        [SerializeField] private Transform _cellParent;
        [SerializeField] private GridLayoutGroup _gridLayoutGroup;
        [SerializeField] private Image _separator;

        [SerializeField] private TMP_Text _separatorText;
        [SerializeField] private Vector2 _offsetSeparatorRowsText;
        [SerializeField] private Vector2 _offsetSeparatorColumnsText;

        private NonogramData _nonogramData;
        /// <summary>
        /// Indexed [x, y], where x runs over Width and y over Height.
        /// </summary>
        private CellCanvas[,] _cells;

        public event Action OnGenerated;

        public int[,] RawGrid
        {
            get
            {
                return GetGrid();
            }
        }

        public CellCanvas[,] CellsGrid
        {
            get
            {
                return _cells;
            }
        }

        public CellCanvas[,] Initialize(NonogramData nonogramData)
        {
            _nonogramData = nonogramData;
            ClearGrid();
            return GenerateGrid();
        }

        private CellCanvas[,] GenerateGrid()
        {
            _gridLayoutGroup.constraintCount = _nonogramData.Grid.GetLength(0);
            _cells = new CellCanvas[_nonogramData.Width, _nonogramData.Height];
            var result = CreateCells();
            StartCoroutine(SpawnSeparators());
            OnGenerated?.Invoke();
            return result;
        }

        private System.Collections.IEnumerator SpawnSeparators()
        {
            // Because of this one-frame wait, the separators appear only after OnGenerated has
            // fired and Initialize has returned.
            yield return null;
            AddSeparators();
        }

        private CellCanvas[,] CreateCells()
        {
            for (int x = 0; x < _nonogramData.Width; x++)
            {
                for (int y = 0; y < _nonogramData.Height; y++)
                {
                    // Cells are added x first, so the sibling order is Cell_0_0, Cell_0_1 and so
                    // on, and the layout places them in that order.
                    var cell = Instantiate(_cellPrefab, _cellParent);
                    _container.InjectGameObject(cell.gameObject);
                    cell.name = $"Cell_{x}_{y}";
                    _cells[x, y] = cell;
                }
            }

            return _cells;
        }

        private void AddSeparators()
        {
            for (int x = SEPARATOR_INTERVAL; x < _nonogramData.Width; x += SEPARATOR_INTERVAL)
            {
                AddVerticalSeparator(x, _nonogramData.Height);
            }

            for (int y = SEPARATOR_INTERVAL; y < _nonogramData.Height; y += SEPARATOR_INTERVAL)
            {
                AddHorizontalSeparator(y, _nonogramData.Width);
            }
        }

        private void AddVerticalSeparator(int column, int totalRows)
        {
            var separator = Instantiate(_separator, _cellParent);
            separator.name = $"VerticalSeparator_{column}";

            var rect = separator.GetComponent<RectTransform>();
            // The last sibling renders last, so the line draws over the cells.
            rect.SetAsLastSibling();
            float cellWidth = _gridLayoutGroup.cellSize.x + _gridLayoutGroup.spacing.x;
            // With a cell size of 50, spacing of 2 and 10 rows, the height is 50*10 + 2*9 = 518,
            // which spans the cells without a trailing gap.
            float totalHeight = _gridLayoutGroup.cellSize.y * totalRows + _gridLayoutGroup.spacing.y * (totalRows - 1);

            rect.sizeDelta = new Vector2(SEPARATOR_THICKNESS, totalHeight);
            // X lands in the middle of the gap before the column: for column 5 with cell 50 and
            // spacing 2 that is 5*52 - 1 = 259. Y centers the line at half the grid height below
            // the anchor.
            rect.anchoredPosition = new Vector2(
                (column * cellWidth) - (_gridLayoutGroup.spacing.x / 2),
                -totalHeight / 2
            );
            // The column label is moved down by the full grid height, plus the serialized column
            // offset.
            CreateSeparatorText(separator.transform, column.ToString(), new Vector2(0, -totalHeight) + _offsetSeparatorColumnsText, true);
        }

        private void AddHorizontalSeparator(int row, int totalColumns)
        {
            var separator = Instantiate(_separator, _cellParent);
            separator.name = $"HorizontalSeparator_{row}";

            var rect = separator.GetComponent<RectTransform>();
            rect.SetAsLastSibling();
            float cellHeight = _gridLayoutGroup.cellSize.y + _gridLayoutGroup.spacing.y;
            float totalWidth = _gridLayoutGroup.cellSize.x * totalColumns + _gridLayoutGroup.spacing.x * (totalColumns - 1);

            rect.sizeDelta = new Vector2(totalWidth, SEPARATOR_THICKNESS);
            // This mirrors the vertical case: X centers the line across the grid, and Y is the
            // negated middle of the gap, so row 5 with cell 50 and spacing 2 gives -259.
            rect.anchoredPosition = new Vector2(
                totalWidth / 2,
                -((row * cellHeight) - (_gridLayoutGroup.spacing.y / 2))
            );
            CreateSeparatorText(separator.transform, row.ToString(), new Vector2(totalWidth, 0) + _offsetSeparatorRowsText, false);
        }

        private void CreateSeparatorText(Transform parent, string text, Vector2 position, bool isColumn)
        {
            TMP_Text numberLabel = Instantiate(_separatorText, parent);
            numberLabel.text = text;
            numberLabel.rectTransform.anchoredPosition = position;
            numberLabel.alignment = isColumn ? TextAlignmentOptions.Right : TextAlignmentOptions.Left;
        }

        private int[,] GetGrid()
        {
            // The result has the same dimensions as _cells. Because _cells is null until
            // Initialize has run, calling this earlier throws.
            int[,] result = new int[_cells.GetLength(0), _cells.GetLength(1)];

            for (int i = 0; i < _cells.GetLength(0); i++)
            {
                for (int j = 0; j < _cells.GetLength(1); j++)
                {
                    result[i, j] = _cells[i, j].GetCellColorData;
                }
            }

            return result;
        }

        private void ClearGrid()
        {
            // Cells and separators alike are destroyed here. Unity's Destroy takes effect at the
            // end of the frame, so the old objects remain until then.
            foreach (Transform childTransform in _cellParent)
            {
                Destroy(childTransform.gameObject);
            }

            _cells = null;
        }
    }
}
