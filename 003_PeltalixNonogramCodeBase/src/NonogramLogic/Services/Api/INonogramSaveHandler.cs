/*
 * Contract with an OnLoadNonogram event carrying NonogramData, an OnSavedAction event, and a
 * CallSavedAction method.
 */
using System;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api
{
    public interface INonogramSaveHandler
    {
        event Action<NonogramData> OnLoadNonogram;
        event Action OnSavedAction;
        void CallSavedAction();
    }
}
