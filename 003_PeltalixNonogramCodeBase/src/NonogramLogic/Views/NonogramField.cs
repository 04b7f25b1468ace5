/*
 * Builds the nonogram play field as one 2D array that puts hint cells and grid cells in a shared
 * coordinate space. When the service loads a nonogram, Initialize takes cells and hints from the
 * generators and places them in GridObjects: row hints go in the left strip, column hints in the
 * top strip, and grid cells in the rest, offset by the hint counts. Start wires up the events and
 * then spreads layout work over several frames, so rects have settled before the hint views
 * measure them. Zoom and scroll handlers do nothing until that sequence ends. The GameplayState
 * delivered through OnChangeState decides whether hints and the preview are built at all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.Gameplay;
using Peltalix.Nonogram.CodeBase.Gameplay.Base;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.CanvasGrid;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.HintScrolls;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.Interfaces;
using Peltalix.GlobalVisual.Shade;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views
{
    public class NonogramField : MonoBehaviour, IField, IGameplayMember
    {
        [Inject]
        private INonogramService _nonogramService;

        [Inject]
        private IZoom _zoom;

        [Inject]
        private IShade _shade;

        [Inject]
        private IGameplayStateController _gameplayStateController;
        
        [SerializeField] private List<MonoBehaviour> _layoutObjects;
        
        [SerializeField]
        private NonogramCanvasGridGenerator _nonogramCanvasGridGenerator;

        [SerializeField]
        private NonogramCanvasHintGenerator _nonogramCanvasHintColumnGenerator;

        [SerializeField]
        private NonogramCanvasHintGenerator _nonogramCanvasHintRowGenerator;

        [SerializeField]
        private LayoutElement _previewLayoutElement;

        [SerializeField]
        private RectTransform _previewRectTransform;

        [SerializeField]
        private RectTransform _hintRowRectTransform;

        [SerializeField]
        private RectTransform _hintColumnRectTransform;
        
        [SerializeField]
        private RectTransform _gridRectTransform;

        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private Canvas _canvas;

        /// <summary>
        /// Keep the hint strips aligned with the grid. Start initializes them with the canvas scale
        /// factor, and later calls only rescale them or recalculate their positions.
        /// </summary>
        private readonly ColumnHintsView _columnHintsView = new();

        private readonly RowsHintsView _rowsHintsView = new();

        /// <summary>
        /// Added to the preview size in Start, so the preview's preferred width and height end up 7
        /// units below the smaller hint strip dimension.
        /// </summary>
        private const int  PaddingPreview = -7;
        /// <summary>
        /// Stays false until Start has finished its layout frames. Zoom and scroll handlers return
        /// early until then.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Indexed [row, hint slot]. Its second dimension becomes _maxRowHints, the width of the
        /// left hint strip in GridObjects.
        /// </summary>
        private HintCanvas[,] _rowHints;

        /// <summary>
        /// Indexed [column, hint slot]. Its second dimension becomes _maxColumnHints, the height of
        /// the top hint strip.
        /// </summary>
        private HintCanvas[,] _columnHints;

        /// <summary>
        /// When a nonogram loads in Creating state, both counts keep their previous values (zero at
        /// first), because no hints are generated then.
        /// </summary>
        private int _maxColumnHints;
        private int _maxRowHints;
        private GameplayState _state;
        
        public event Action OnGenerated;

        /// <summary>
        /// Builds a new int array from GridObjects on every read.
        /// </summary>
        public int[,] GetRawData
        {
            get
            {
                return GetRawGrid();
            }
        }

        /// <summary>
        /// Indexed [x, y] over the whole field. x runs over the row hint columns and then the grid
        /// columns, and y runs over the column hint rows and then the grid rows. The top-left
        /// corner block is never filled.
        /// </summary>
        public GridObject[,] GridObjects { get; private set; }

        private IEnumerator Start()
        {
            _gameplayStateController.Register(this);
            // Subscribing before checking SelectedNonogram covers both orders: a nonogram that is
            // already selected is built now, and a later one arrives through OnLoadNonogram.
            _nonogramService.OnLoadNonogram += Initialize;
            _scrollRect.onValueChanged.AddListener(OnScroll);

            if (_nonogramService.SelectedNonogram != null) Initialize(_nonogramService.SelectedNonogram);

            yield return null;

            if (_state == GameplayState.Gameplay)
            {
                float size = GetPreviewSize();
                // Example: a row hint strip 120 wide and a column hint strip 90 high give 90 - 7 =
                // 83 for both the preferred width and the preferred height.
                _previewLayoutElement.preferredHeight = _previewLayoutElement.preferredWidth = size + PaddingPreview;
            }
            else _previewRectTransform.gameObject.SetActive(false);

            yield return null;

            if (_state == GameplayState.Creating)
            {
                // In Creating state there are no hints, so both hint generators are disabled a
                // frame before the listed components are turned off.
                _nonogramCanvasHintColumnGenerator.Disable();
                _nonogramCanvasHintRowGenerator.Disable();
                yield return null;
            }

            // Turns off each listed component after the earlier frames have let them run. From
            // here on, placement is adjusted by the hint views and UpdatePreviewSize.
            foreach (var elementLayout in _layoutObjects)
            {
                elementLayout.enabled = false;
            }
            
            // Subscribed only after the layout frames. Any zoom before initialization is ignored
            // by the _isInitialized check.
            _zoom.OnZoom += HandleZoom;

            if (_state == GameplayState.Gameplay)
            {
                yield return null;
                // Anchors switch to stretch one frame after the components stop. The next frame
                // forces a canvas update, so Initialize reads rects that reflect the new anchors.
                _columnHintsView.SetStretchAnchors(_hintColumnRectTransform);
                _rowsHintsView.SetStretchAnchors(_hintRowRectTransform);

                yield return null;
                Canvas.ForceUpdateCanvases();

                yield return null;
                // Each view gets the field, its own strip, the grid and the current scale factor.
                // _isInitialized is set only after this, so the handlers never call into views
                // that are not yet initialized.
                _columnHintsView.Initialize(transform as RectTransform, _hintColumnRectTransform, _gridRectTransform,
                    _canvas.scaleFactor);
                _rowsHintsView.Initialize(transform as RectTransform, _hintRowRectTransform, _gridRectTransform,
                    _canvas.scaleFactor);
                _isInitialized = true;

                yield return null;

                _columnHintsView.RecalculatePositions();
                _rowsHintsView.RecalculatePositions();

                //we do it twice, because get a bug, sometimes hints and field misalignment
                yield return null;

                _columnHintsView.RecalculatePositions();
                _rowsHintsView.RecalculatePositions();
            }
            else _isInitialized = true;

            _shade.ShadeOut();
        }

        private void OnDestroy()
        {
            _gameplayStateController.Unregister(this);
            _nonogramService.OnLoadNonogram -= Initialize;
            _zoom.OnZoom -= HandleZoom;
            _scrollRect.onValueChanged.RemoveListener(OnScroll);
        }

        /// <summary>
        /// Initialize reads the stored state at load time, so a later state change does not rebuild
        /// the field.
        /// </summary>
        public virtual void OnChangeState(GameplayState state)
        {
            _state = state;
        }

        private void Initialize(NonogramData nonogramData)
        {
            var grid = _nonogramCanvasGridGenerator.Initialize(nonogramData);

            // In Creating state the old hints are cleared and no new ones are built, so the hint
            // strips in GridObjects take their size from the kept counts.
            if (_state == GameplayState.Creating)
            {
                _nonogramCanvasHintColumnGenerator.Clear();
                _nonogramCanvasHintRowGenerator.Clear();
            }
            else
            {
                _columnHints =
                    _nonogramCanvasHintColumnGenerator.Initialize(nonogramData.Columns, HintType.Column);
                _rowHints = _nonogramCanvasHintRowGenerator.Initialize(nonogramData.Rows, HintType.Row);

                _maxColumnHints = _columnHints.GetLength(1);
                _maxRowHints = _rowHints.GetLength(1);
            }

            // Example: a 5 by 5 puzzle with at most 2 row hints and 3 column hints gives a 7 by 8
            // array, and puzzle cell (0, 0) lands at [2, 3].
            GridObjects =
                new GridObject[_maxRowHints + nonogramData.Width, _maxColumnHints + nonogramData.Height];

            //fill hints
            if (_state == GameplayState.Gameplay)
            {
                // Column i's hint slot j goes to [_maxRowHints + i, j], above its grid column.
                // Each object receives its own GridObjects index, and null slots are skipped by ?.
                for (var i = 0; i < nonogramData.Width; i++)
                {
                    for (var j = 0; j < _maxColumnHints; j++)
                    {
                        GridObjects[_maxRowHints + i, j] = _columnHints[i, j];
                        GridObjects[_maxRowHints + i, j]?.Initialize(new Vector2Int(_maxRowHints + i, j));
                    }
                }

                // Row i's hint slot j goes to [j, _maxColumnHints + i], to the left of its grid
                // row.
                for (var i = 0; i < nonogramData.Height; i++)
                {
                    for (var j = 0; j < _maxRowHints; j++)
                    {
                        GridObjects[j, _maxColumnHints + i] = _rowHints[i, j];
                        GridObjects[j, _maxColumnHints + i]?.Initialize(new Vector2Int(j, _maxColumnHints + i));
                    }
                }
            }

            //fill grid
            for (var i = 0; i < nonogramData.Width; i++)
            {
                for (var j = 0; j < nonogramData.Height; j++)
                {
                    // Grid cells fill the area to the right of and below the hint strips.
                    GridObjects[_maxRowHints + i, _maxColumnHints + j] = grid[i, j];
                    GridObjects[_maxRowHints + i, _maxColumnHints + j]
                        ?.Initialize(new Vector2Int(_maxRowHints + i, _maxColumnHints + j));
                }
            }

            // Raised after GridObjects is filled, so listeners can query rows and columns right
            // away.
            OnGenerated?.Invoke();
        }

        /// <summary>
        /// Takes a raw x index into GridObjects and returns the non-null objects down that column,
        /// column hints first and then cells. An unbuilt field or an out-of-range index gives an
        /// empty array.
        /// </summary>
        public GridObject[] GetColumnByIndexField(int columnIndex)
        {
            if (GridObjects == null || columnIndex < 0 || columnIndex >= GridObjects.GetLength(0))
                return Array.Empty<GridObject>();

            var objects = new List<GridObject>();

            for (var i = 0; i < GridObjects.GetLength(1); i++)
            {
                if (GridObjects[columnIndex, i] != null) objects.Add(GridObjects[columnIndex, i]);
            }

            return objects.ToArray();
        }

        /// <summary>
        /// Same as GetColumnByIndexField for a raw y index: row hints come first, left to right,
        /// then cells.
        /// </summary>
        public GridObject[] GetRowByIndexField(int rowIndex)
        {
            if (GridObjects == null || rowIndex < 0 || rowIndex >= GridObjects?.GetLength(1))
                return Array.Empty<GridObject>();

            var objects = new List<GridObject>();

            for (var i = 0; i < GridObjects.GetLength(0); i++)
            {
                if (GridObjects[i, rowIndex] != null) objects.Add(GridObjects[i, rowIndex]);
            }

            return objects.ToArray();
        }

        /// <summary>
        /// Takes raw coordinates, not normalized ones. Coordinates outside the array throw
        /// IndexOutOfRangeException.
        /// </summary>
        public GridObject GetGridObjectByIndexField(Vector2Int coordinates)
        {
            return GridObjects[coordinates.x, coordinates.y];
        }

        public GridObject[] GetColumn(int columnIndex)
        {
            if (columnIndex < 0 || columnIndex >= GridObjects.GetLength(0)) return Array.Empty<GridObject>();

            // Shifts a puzzle column to a field column. With 2 row hint columns, GetColumn(0)
            // reads GridObjects[2, *], and the column's hints are included.
            columnIndex = GetFiledColumnIndexFromNormalized(columnIndex);

            var objects = new List<GridObject>();

            for (var i = 0; i < GridObjects.GetLength(1); i++)
            {
                if (GridObjects[columnIndex, i] != null) objects.Add(GridObjects[columnIndex, i]);
            }

            return objects.ToArray();
        }

        public GridObject[] GetRow(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= GridObjects.GetLength(1)) return Array.Empty<GridObject>();

            // Shifts a puzzle row by _maxColumnHints, so the result includes the row's hints.
            rowIndex = GetFiledRowIndexFromNormalized(rowIndex);

            var objects = new List<GridObject>();

            for (var i = 0; i < GridObjects.GetLength(0); i++)
            {
                if (GridObjects[i, rowIndex] != null) objects.Add(GridObjects[i, rowIndex]);
            }

            return objects.ToArray();
        }

        /// <summary>
        /// These four convert between field and puzzle indices. With _maxRowHints = 2, field column
        /// 5 is puzzle column 3, and the reverse conversion gives 5 again.
        /// </summary>
        public int GetNormalizedColumnIndex(int column) => column - _maxRowHints;

        public int GetNormalizedRowIndex(int row) => row - _maxColumnHints;

        public int GetFiledColumnIndexFromNormalized(int column) => column + _maxRowHints;

        public int GetFiledRowIndexFromNormalized(int row) => row + _maxColumnHints;

        private void HandleZoom(float zoomValue)
        {
            if (!_isInitialized) return;

            _canvas.scaleFactor = zoomValue;

            // The canvas is rescaled in every state, but in Creating state there are no hint views
            // or preview to follow it.
            if (_state == GameplayState.Creating) return;

            _columnHintsView.UpdateScaleFactor(zoomValue);
            _rowsHintsView.UpdateScaleFactor(zoomValue);
            _columnHintsView.RecalculatePositions();
            _rowsHintsView.RecalculatePositions();
            UpdatePreviewSize();
        }

        private int[,] GetRawGrid()
        {
            // Same shape as GridObjects. Entries that are null, or neither a cell nor a hint, keep
            // int's default of 0.
            var gridData = new int[GridObjects.GetLength(0), GridObjects.GetLength(1)];

            for (var i = 0; i < GridObjects.GetLength(0); i++)
            {
                for (var j = 0; j < GridObjects.GetLength(1); j++)
                {
                    switch (GridObjects[i, j])
                    {
                        case CellCanvas cellCanvas:
                            gridData[i, j] = cellCanvas.GetCellColorData;
                            break;
                        case HintCanvas hintCanvas:
                            gridData[i, j] = hintCanvas.IsEmpty;
                            break;
                    }
                }
            }

            return gridData;
        }

        private void OnScroll(Vector2 diff)
        {
            // Each scroll change realigns both hint views and the preview with the moved grid.
            if (!_isInitialized || _state == GameplayState.Creating) return;

            _rowsHintsView.RecalculatePositions();
            _columnHintsView.RecalculatePositions();
            UpdatePreviewSize();
        }

        private void UpdatePreviewSize()
        {
            var size = GetPreviewSize();

            _previewRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size);
            _previewRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size);

            //position
            var corners = new Vector3[4];
            _gridRectTransform.GetWorldCorners(corners);
            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so index 1 is
            // the grid's top-left corner.
            var topLeft = corners[1];
            // With the pivot at bottom-right, the preview sits on that corner and occupies the
            // block to the left of the column hints and above the row hints.
            _previewRectTransform.pivot = new Vector2(1, 0);
            _previewRectTransform.position = topLeft;
        }

        /// <summary>
        /// Uses the smaller of the row strip width and the column strip height, so a square preview
        /// fits the corner block.
        /// </summary>
        private float GetPreviewSize() => Mathf.Min(_hintRowRectTransform.rect.width, _hintColumnRectTransform.rect.height);
    }
}
