/*
 * Keeps an undo history of board snapshots for one nonogram and restores the previous one on
 * request. The loaded save's grid becomes the first entry, and each saved action appends another.
 * TryMoveBack drops the latest entry, stores the one before it as the current save and raises
 * OnMoveBack with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Save;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Impl
{
    public class MoveBack : IMoveBack, INonogramInitialize
    {
        public event Action<NonogramSaveData> OnMoveBack;
        [Peltalix.DI.Inject] private NonogramSaveModel _nonogramSaveModel;
        private NonogramData _nonogramData;
        private NonogramSaveData CurrentSaveData => _nonogramSaveModel.Data?.FirstOrDefault(n => n.Id == _nonogramData.Id);

        public void Initialize(NonogramData nonogramData, NonogramSaveData saveData)
        {
            _nonogramData = nonogramData;
            if (saveData != null)
            {
                _gridActionsHistory.Add(saveData.Grid);
            }
        }
        
        public void AddActionToHistory(SerializableGrid grid)
        {
            _gridActionsHistory.Add(grid);
        }

        /// <summary>
        /// The first entry is never removed, so undo stops at the state the puzzle was loaded with.
        /// </summary>
        public bool CanMoveBack()
        {
            return _gridActionsHistory.Count > 1;
        }
        
        public bool TryMoveBack()
        {
            if(!CanMoveBack())
            {
                Debug.LogError("Can't move back");
                return false;
            }
            // Example: with history A, B, C, C is dropped and B is saved and sent out; one more
            // undo, back to A, is possible. Id and hints count come from the stored save found by
            // id, which must exist.
            _gridActionsHistory.RemoveAt(_gridActionsHistory.Count - 1);
            var saveData = new NonogramSaveData()
            {
                Id = CurrentSaveData.Id,
                HintsAmount = CurrentSaveData.HintsAmount,
                Grid = _gridActionsHistory[^1],
            };
            _nonogramSaveModel.Save(saveData);
            OnMoveBack?.Invoke(saveData);
            return true;
        }
        
        private List<SerializableGrid> _gridActionsHistory = new List<SerializableGrid>();
    }
}
