/*
 * Signal subclass that carries a single bool payload.
 */
using Peltalix.DI.Signals;

namespace Peltalix.Nonogram.CodeBase.UI.Signals
{
    public class ChangeStateSettingsButtonsSignal : Signal<bool>
    {
		
    }
}
