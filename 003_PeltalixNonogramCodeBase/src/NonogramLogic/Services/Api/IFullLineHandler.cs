/*
 * Contract, initialized through INonogramInitialize, that checks a full line for a given
 * CellCanvas.
 */
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.CanvasGrid;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api
{
    public interface IFullLineHandler : INonogramInitialize
    {
        void CheckFullLine(CellCanvas cellCanvas);
    }
}
