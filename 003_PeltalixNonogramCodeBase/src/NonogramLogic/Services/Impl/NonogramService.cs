/*
 * Runs a nonogram session: it loads the board, reacts to taps on cells and hints, saves after each
 * finished action and decides when to check for mistakes or a win. Initialize runs once, registers
 * for gameplay state changes and subscribes to field and click events. On field generation, cells
 * are filled from the solution when Creating, otherwise from the stored save, or they stay blank
 * with an optional trivial-lines offer. Each finished action snapshots the field, adds it to the
 * undo history, saves it, then runs the mistake and win checks. Undo restores a snapshot through
 * the same fill routine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peltalix.DI.Interfaces;
using Peltalix.GlobalVisual.Sounds;
using Peltalix.Nonogram.CodeBase.Gameplay;
using Peltalix.Nonogram.CodeBase.Gameplay.Base;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Save;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.CanvasGrid;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.Interfaces;
using Peltalix.Nonogram.CodeBase.Settings;
using Peltalix.Nonogram.CodeBase.UI;
using Peltalix.Tools.CoroutineHelper;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Impl
{
    public class NonogramService : INonogramService , INonogramInitialize, INonogramSaveHandler, IGameplayMember
    {
        public NonogramData SelectedNonogram { get; private set; }

        public event Action<NonogramData> OnLoadNonogram;
        public event Action OnSavedAction;
        
        [Peltalix.DI.Inject] private IFiledClickHandler _filedClickHandler;
        [Peltalix.DI.Inject] private IPalette _palette;
        [Peltalix.DI.Inject] private ICellDrawerState _drawerState;
        [Peltalix.DI.Inject] private IGrid _grid;
        [Peltalix.DI.Inject] private IMoveBack _moveBack;
        [Peltalix.DI.Inject] private IField _field;
        [Peltalix.DI.Inject] private ICoroutineRunner _coroutineRunner;
        [Peltalix.DI.Inject] private IMistakeHandler _mistakeHandler;
        [Peltalix.DI.Inject] private IFullLineHandler _fullLineHandler;
        [Peltalix.DI.Inject] private ITrivialLineHandler _trivialLineHandler;
        [Peltalix.DI.Inject] private NonogramSaveModel _nonogramSaveModel;
        [Peltalix.DI.Inject] private UIService _uiService;
        [Peltalix.DI.Inject] private ISound _sound;
        [Peltalix.DI.Inject] private ISettings _settings;
        [Peltalix.DI.Inject] private IGameplayStateController _gameplayStateController;
        
        /// <summary>
        /// Guards Initialize so subscriptions are never added twice.
        /// </summary>
        private bool _isInited = false;
        private List<TrivialLine> _trivialLines;
        private NonogramSaveData CurrentSave => _nonogramSaveModel.Data?.FirstOrDefault(n => n.Id == SelectedNonogram.Id);
        /// <summary>
        /// Last state pushed by the state controller. Creating skips saving and checks, and only
        /// Gameplay allows the win popup, line auto-closing and the undo and mistake subscriptions.
        /// </summary>
        private GameplayState _state;
        
        public void Initialize(NonogramData nonogramData, NonogramSaveData saveData)
        {
            if (_isInited) return;
            _isInited = true;
            _gameplayStateController.Register(this);
            
            SelectedNonogram = nonogramData;
            OnLoadNonogram?.Invoke(nonogramData);
            _field.OnGenerated += OnGenerated;
            _filedClickHandler.OnClickCell += OnClickCell;
            _filedClickHandler.OnClickHint += OnClickHint;
            _filedClickHandler.OnEndAction += OnEndAction;
            _filedClickHandler.OnStartAction += OnStartAction;
            // Win and undo handlers are wired only if the state is Gameplay when Initialize runs.
            if (_state == GameplayState.Gameplay)
            {
                _mistakeHandler.OnFixedMistake += OnEndAction;
                _moveBack.OnMoveBack += OnMoveBack;
            }
        }

        public void OnChangeState(GameplayState state)
        {
            _state = state;
        }

        private void OnMoveBack(NonogramSaveData saveData)
        {
            FillNonogram(saveData.Grid.ToArray());
        }

        /// <summary>
        /// When a save with a grid exists, it is restored and the method returns without
        /// OnEndAction, so restoring adds no history entry. Without one, OnEndAction records the
        /// blank board as the first save and snapshot.
        /// </summary>
        private void OnGenerated()
        {
            if (_state == GameplayState.Creating)
            {
                FillNonogram(SelectedNonogram.Grid);
                return;
            }
            
            var save = CurrentSave;
            if (save is {Grid: not null})
            {
                FillNonogram(CurrentSave.Grid.ToArray());
                return;
            }
            else
            {
                List<TrivialLine> trivialLines;
                // The trivial-lines offer is only for black-and-white puzzles with the setting on,
                // and only when the handler finds lines. The cells are filled later, when the
                // popup calls OnShowTrivialLines.
                if (!SelectedNonogram.IsColored && _settings.ShowTrivialLines && _trivialLineHandler.HandleTrivialLines(out trivialLines))
                {
                    _trivialLines = trivialLines;
                    _uiService.ShowWindow<TrivialLinesPopup>(true).Initialize(OnShowTrivialLines);
                }
            }
            
            OnEndAction();
        }
        
        /// <summary>
        /// Rows and columns from the field hold hint objects as well as cells, so both kinds are
        /// handled.
        /// </summary>
        private void OnShowTrivialLines()
        {
            foreach (var trivialLine in _trivialLines)
            {
                var data = trivialLine.HintType == HintType.Column
                    ? _field.GetColumn(trivialLine.Index)
                    : _field.GetRow(trivialLine.Index);
                
                foreach (var gridObject in data)
                {
                    if (gridObject is CellCanvas cell)
                    {
                        int colorIndex = -1;
                        // The solution grid's first index is the column: a column line reads
                        // Grid[line, row] and a row line reads Grid[column, line], with field
                        // coordinates converted to solution indices first.
                        if(trivialLine.HintType == HintType.Column)
                        {
                            int collationIndex = _field.GetNormalizedRowIndex(cell.Coordinates.y);
                            colorIndex = SelectedNonogram.Grid[trivialLine.Index, collationIndex];
                        }
                        else
                        {
                            int collationIndex = _field.GetNormalizedColumnIndex(cell.Coordinates.x);
                            colorIndex = SelectedNonogram.Grid[collationIndex, trivialLine.Index];
                        }
                        // Solution 0 becomes -1, the empty marking that the mistake and win checks
                        // accept.
                        if (colorIndex == 0) colorIndex = -1;
                        cell.SetData(CellData.GetDataByRawData(colorIndex), AnimationType.Highlight, false);
                    }
                    else if (gridObject is HintCanvas hint)
                    {
                        hint.SetEmptyState(true, false, false);
                    }
                }
            }
            // Saves all filled lines as one action, with one undo entry and one round of checks.
            OnEndAction();
        }

        /// <summary>
        /// Cancels a pending mistakes popup when a new action starts, so it does not appear
        /// mid-stroke.
        /// </summary>
        private void OnStartAction()
        {
            _mistakeHandler.StopDelayShowingPopupMistake();
        }

        private void OnEndAction()
        {
            if (_state == GameplayState.Creating)
            {
                return;
            }
            var save = CurrentSave;
            if (save is {Grid: not null})
            {
                // Skipping an unchanged board keeps taps that change nothing out of the undo
                // history and the save.
                if (Compare2DArrays(save.Grid.ToArray(), _field.GetRawData))
                {
                    return;
                }
            }
            var savedGrid = new SerializableGrid(_field.GetRawData);
            // The hints count is carried over from the previous save.
            save = new NonogramSaveData(SelectedNonogram.Id, savedGrid, save.HintsAmount);
            // History is updated before saving and before the checks, so undo sees this state as
            // the latest.
            _moveBack.AddActionToHistory(savedGrid);
            _nonogramSaveModel.Save(save);
            CallSavedAction();
        }

        /// <summary>
        /// OnSavedAction fires before the checks. Any mistake found stops here, so the win check
        /// runs only on a board without wrong cells; with mistakes hidden, it runs directly.
        /// </summary>
        public void CallSavedAction()
        {
            if (_state == GameplayState.Creating)
            {
                return;
            }
            OnSavedAction?.Invoke();
            if (_settings.ShowMistakes && _mistakeHandler.CheckMistake())
            {
                return;
            }
            
            ShowWinPopupIfComplete();
        }

        private void ShowWinPopupIfComplete()
        {
            if (_state == GameplayState.Gameplay)
            {
                if (CheckResult())
                {
                    // Completion is written to the stored save before the popup is shown.
                    CurrentSave.Completed = true;
                    _nonogramSaveModel.Save(CurrentSave);
                    _uiService.ShowWindow<WinLevelPopup>(true).Initialize(SelectedNonogram);
                }
            }
        } 

        /// <summary>
        /// The grid is indexed by the field's object layout, hint slots included, so it must be at
        /// least that large. On hint slots a value of 1 turns the empty state on. Cells are set
        /// without animation, as suits loading and undo.
        /// </summary>
        private void FillNonogram(int[,] grid)
        {
            for (int i = 0; i < _field.GridObjects.GetLength(0); i++)
            {
                for (int j = 0; j < _field.GridObjects.GetLength(1); j++)
                {
                    var cellValue = grid[i, j];
                    
                    
                    if (_field.GridObjects[i, j] is CellCanvas cell)
                    {
                        var data = CellData.GetDataByRawData(cellValue);
                        cell.SetData(data, AnimationType.None, false);
                    }
                    else if(_field.GridObjects[i, j] is HintCanvas hint)
                    {
                        hint.SetEmptyState(cellValue == 1, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// The drawer's Empty state takes priority over the palette, and with no colour selected
        /// the cell gets the none data. Both count as deleting: no tap animation and no line
        /// auto-close. Nothing is saved here; saving waits for OnEndAction.
        /// </summary>
        private void OnClickCell(CellCanvas cell)
        {
            CellData data;
            var isDeleting = false;
            if(_drawerState.CellState == DrawState.Empty)
            {
                data = CellData.GetEmptyCellData();
                isDeleting = true;
            }
            else if (_palette.SelectedColorIndex.HasValue == false)
            {
                data = CellData.GetNoneCellData();
                isDeleting = true;
            }
            else
            {
                data = CellData.GetColorCellData(_palette.SelectedColorIndex.Value);
            }
            cell.SetData(data, isDeleting ? AnimationType.None : AnimationType.Tap, false);
            _sound.Play(SoundType.Click1);
            if (_state == GameplayState.Gameplay)
            {
                if (_settings.AutoCloseCompletedLines && isDeleting == false)
                {
                    _fullLineHandler.CheckFullLine(cell);
                }
            }
        }
        
        /// <summary>
        /// A toggled hint is saved only when the action ends.
        /// </summary>
        private void OnClickHint(HintCanvas hint)
        {
            _sound.Play(SoundType.Click1);
            hint.ToggleEmptyState();
        }

        /// <summary>
        /// A -1 in the array from RawGrid is set to 0 before comparing, so -1 marks match empty
        /// solution cells. Example: solution 0 with grid -1 passes, solution 2 with grid -1 fails.
        /// </summary>
        private bool CheckResult()
        {
            var nonogram = SelectedNonogram.Grid;
            var grid = _grid.RawGrid;

            for (int i = 0; i < nonogram.GetLength(0); i++)
            {
                for (int j = 0; j < nonogram.GetLength(1); j++)
                {
                    if (grid[i, j] == -1)
                    {
                        grid[i, j] = 0;
                    }
                    if (nonogram[i, j] != grid[i, j])
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        
        /// <summary>
        /// Different dimensions count as unequal before any element is read.
        /// </summary>
        private bool Compare2DArrays(int[,] array1, int[,] array2)
        {
            if (array1.GetLength(0) != array2.GetLength(0) || array1.GetLength(1) != array2.GetLength(1))
            {
                return false;
            }

            for (int i = 0; i < array1.GetLength(0); i++)
            {
                for (int j = 0; j < array1.GetLength(1); j++)
                {
                    if (array1[i, j] != array2[i, j])
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
