/*
 * Contract that exposes the current DrawState through CellState and sets it through SetDrawState.
 */
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api
{
    public interface ICellDrawerState
    {
        DrawState CellState { get; }

        void SetDrawState(DrawState cellState);
    }
}
