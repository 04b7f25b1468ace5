/*
 * Handles the limited supply of hints that reveal a short run of solution cells on the grid.
 * Initialize loads the count from the save, or uses the default, and registers for gameplay-state
 * changes. TryUse spends one hint only if a run was revealed, then stores the new count and a
 * snapshot of the field's raw data, adds that snapshot to the undo history and raises OnHintUsed.
 * The run is placed at a line position with the most unrevealed cells, and at a random run when
 * none has any.
 */
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.Gameplay;
using Peltalix.Nonogram.CodeBase.Gameplay.Base;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Save;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.CanvasGrid;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Peltalix.Nonogram.CodeBase.Extensions;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Impl
{
    public class Hints : IHints, INonogramInitialize, IGameplayMember
    {
        [Inject]
        private NonogramSaveModel _nonogramSaveModel;
        [Inject]
        private IGrid _grid;
        [Inject] 
        private IField _field;
        [Inject]
        private INonogramSaveHandler _nonogramSaveHandler;
        [Inject]
        private IGameplayStateController _gameplayStateController;
        [Inject]
        private IMoveBack _moveBack;
        
        private NonogramData _nonogramData;
        
        public event Action OnHintUsed;
        /// <summary>
        /// Hints left. It comes from the save, or from DefaultHintsAmount when there is no save.
        /// </summary>
        public int Amount { get; private set; }
        
        /// <summary>
        /// Searched again on every access by the current nonogram's Id. It is null when no save
        /// with that Id exists.
        /// </summary>
        private NonogramSaveData CurrentSave => 
            _nonogramSaveModel.Data?.FirstOrDefault(n => n.Id == _nonogramData.Id);
        
        private const int AmountCellsForHint = 3;
        private const int DefaultHintsAmount = 10;
        private GameplayState _state;

        public void Initialize(NonogramData nonogramData, NonogramSaveData saveData)
        {
            _nonogramData = nonogramData;
            // A null save, or one whose HintsAmount is null, starts with DefaultHintsAmount, which
            // is 10.
            Amount = saveData?.HintsAmount ?? DefaultHintsAmount;
            _gameplayStateController.Register(this);
            // A fresh save is written only in Gameplay state, so puzzles being created get no save
            // entry here.
            if (CurrentSave == null)
            {
                var newSave = new NonogramSaveData { HintsAmount = Amount, Id = _nonogramData.Id };
                if (_state == GameplayState.Gameplay) 
                    _nonogramSaveModel.Save(newSave);
            }
            // Raised even though no hint was used, so listeners show the loaded count.
            OnHintUsed?.Invoke();
        }

        public bool CanUse() => Amount > 0;

        public bool TryUse()
        {
            if (!CanUse())
                return false;

            // Row or column orientation is picked at random for each hint; a run that doesn't fit
            // reveals nothing and spends nothing.
            var hintType = EnumExtensions.GetRandom();
            if (!SelectCells(hintType, AmountCellsForHint))
                return false;
            Amount--;
            
            // Copies the current save with the lowered count and the field's current raw grid. The
            // grid is recorded in move history before the save is written.
            var newSave = new NonogramSaveData(CurrentSave)
            {
                HintsAmount = Amount,
                Grid = new SerializableGrid(_field.GetRawData)
            };
            _moveBack.AddActionToHistory(newSave.Grid);
            _nonogramSaveModel.Save(newSave);
            _nonogramSaveHandler.CallSavedAction();
            OnHintUsed?.Invoke();
            return true;
        }

        /// <summary>
        /// Refuses a run longer than the line. Otherwise it writes the solution value to each
        /// chosen cell with a highlight animation.
        /// </summary>
        private bool SelectCells(HintType type, int amount)
        {
            int width = _grid.RawGrid.GetLength(0);
            int height = _grid.RawGrid.GetLength(1);

            // A run longer than the line would go past the grid, so the hint is skipped.
            if (type == HintType.Column && amount > width ||
                type == HintType.Row    && amount > height)
            {
                Debug.LogError("Amount hint bigger, then selected size");
                return false;
            }

            foreach (var (x, y) in GetRandomCells(type, amount))
            {
                // Solution value 0 becomes empty-cell data, and any other value becomes that
                // color.
                var data = _nonogramData.Grid[x, y] == 0 ? 
                    CellData.GetEmptyCellData() :
                    CellData.GetColorCellData(_nonogramData.Grid[x, y]);
                _grid.CellsGrid[x, y].SetData(data, AnimationType.Highlight, false);
            }

            return true;
        }

        /// <summary>
        /// Tries every window of amount cells along every line and counts its cells whose raw value
        /// is 0. For example, a line of length 5 with amount 3 gives starts 0, 1 and 2. One window
        /// is chosen at random among those with the highest count.
        /// </summary>
        private (int x, int y)[] GetRandomCells(HintType type, int amount)
        {
            var candidates = new List<((int x, int y) pos, int emptyCount)>();
            int bestCount = -1;

            // For Row, a line is a fixed x and positions run along y. For Column, it is a fixed y
            // with positions along x.
            int lines = _grid.CellsGrid.GetLength(type == HintType.Row ? 0 : 1);
            int maxPos = _grid.CellsGrid.GetLength(type == HintType.Row ? 1 : 0);

            for (int line = 0; line < lines; line++)
            {
                int end = maxPos - amount;
                if (end < 0)
                    end = 0;
                
                int count = end < 0 ? maxPos : amount;
                
                for (int pos = 0; pos <= end; pos++)
                {
                    int emptyInHint = 0;
                    for (int s = 0; s < count; s++)
                    {
                        int x = type == HintType.Row ? line : pos + s;
                        int y = type == HintType.Row ? pos + s : line;
                        if (_grid.RawGrid[x, y] == 0)
                            emptyInHint++;
                    }

                    candidates.Add(((
                        type == HintType.Row ? line : pos,
                        type == HintType.Row ? pos : line
                    ), emptyInHint));
                    if (emptyInHint > bestCount)
                        bestCount = emptyInHint;
                }
            }
            
            // A best count of 0 means no window has any cell with raw value 0, so a random run is
            // used.
            if (bestCount > 0)
            {
                var best = candidates.Where(c => c.emptyCount == bestCount).ToArray();
                var selected = best[UnityEngine.Random.Range(0, best.Length)];
                return CreateResultArray(type, selected.pos.x, selected.pos.y, amount);
            }
            return GetRandomSequence(type, amount);
        }

        /// <summary>
        /// Picks a random line and start. If amount exceeds the line length, the run is shortened
        /// to the whole line starting at 0.
        /// </summary>
        private (int x, int y)[] GetRandomSequence(HintType type, int amount)
        {
            int lines = _grid.CellsGrid.GetLength(type == HintType.Row ? 0 : 1);
            int maxPos = _grid.CellsGrid.GetLength(type == HintType.Row ? 1 : 0);

            int line   = UnityEngine.Random.Range(0, lines);
            int maxStart = maxPos - amount;
            if (maxStart < 0)
            {
                maxStart = 0;
                amount = maxPos;
            }
            int start  = UnityEngine.Random.Range(0, maxStart + 1);

            return CreateResultArray(type, type == HintType.Row ? line : start,
                type == HintType.Row ? start : line, amount);
        }

        
        /// <summary>
        /// Builds amount consecutive coordinates from the start. Row runs step y and Column runs
        /// step x.
        /// </summary>
        private (int x, int y)[] CreateResultArray(HintType type, int startX, int startY, int amount)
        {
            var result = new (int x, int y)[amount];
            for (int i = 0; i < amount; i++)
                result[i] = type == HintType.Row
                    ? (startX, startY + i)
                    : (startX + i, startY);
            return result;
        }

        /// <summary>
        /// Holds the latest state, which Initialize checks before writing a new save.
        /// </summary>
        public void OnChangeState(GameplayState state)
        {
            _state = state;
        }
    }
}
