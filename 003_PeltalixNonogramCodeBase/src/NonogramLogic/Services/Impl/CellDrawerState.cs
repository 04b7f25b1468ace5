/*
 * Holds the current draw mode in one property that anyone can read but only SetDrawState can
 * change, with no checks or notifications.
 */
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Impl
{
    public class CellDrawerState : ICellDrawerState
    {
        public DrawState CellState { get; private set; }

        public void SetDrawState(DrawState cellState)
        {
            CellState = cellState;
        }
    }
}
