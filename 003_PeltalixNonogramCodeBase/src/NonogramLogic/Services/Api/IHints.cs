/*
 * Initializable hint contract with an Amount, a CanUse check, TryUse reporting success, and an
 * OnHintUsed event.
 */
using System;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api
{
    public interface IHints : INonogramInitialize
    {
        event Action OnHintUsed;

        int Amount { get; }

        bool CanUse();

        bool TryUse();
    }
}
