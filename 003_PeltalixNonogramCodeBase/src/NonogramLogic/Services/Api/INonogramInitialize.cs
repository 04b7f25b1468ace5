/*
 * Shared initialization contract that takes NonogramData and an optional NonogramSaveData, which
 * is null by default.
 */
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Save;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api
{
    public interface INonogramInitialize
    {
        void Initialize(NonogramData nonogramData, NonogramSaveData saveData = null);
    }
}
