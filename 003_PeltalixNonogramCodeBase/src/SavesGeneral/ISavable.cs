/*
 * Declares an initializable holder of typed Data with an explicit ForceSave call.
 */
using Peltalix.Tools;
using Peltalix.DI.Interfaces;

namespace Peltalix.Nonogram.CodeBase.SavesGeneral
{
    public interface ISavable<TData> : IInitializable
    {
        TData Data { get; set; }
        void ForceSave();
    }
}
