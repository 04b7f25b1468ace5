/*
 * Contract to check for a mistake and to stop a delayed mistake popup, with an OnFixedMistake
 * event.
 */
using System;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api
{
    public interface IMistakeHandler
    {
        event Action OnFixedMistake;

        bool CheckMistake();

        void StopDelayShowingPopupMistake();
    }
}
