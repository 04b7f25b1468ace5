/*
 * Move-back history contract. AddActionToHistory takes a SerializableGrid, CanMoveBack and
 * TryMoveBack report availability and success, and OnMoveBack carries NonogramSaveData.
 */
using System;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Save;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api
{
    public interface IMoveBack : INonogramInitialize
    {
        event Action<NonogramSaveData> OnMoveBack;

        void AddActionToHistory(SerializableGrid grid);

        bool CanMoveBack();

        bool TryMoveBack();
    }
}
