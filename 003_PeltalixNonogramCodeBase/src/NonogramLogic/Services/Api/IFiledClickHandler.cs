/*
 * Event-only contract with start-action and end-action events, plus click events that carry the
 * clicked CellCanvas or HintCanvas.
 */
using System;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.CanvasGrid;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api
{
    public interface IFiledClickHandler
    {
        event Action OnStartAction;
        event Action<CellCanvas> OnClickCell;
        event Action<HintCanvas> OnClickHint;
        event Action OnEndAction;
    }
}
