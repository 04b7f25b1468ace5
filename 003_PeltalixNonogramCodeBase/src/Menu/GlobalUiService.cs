/*
 * Adds nothing to UIService; MainScreen injects it to show CreateCustomNonogramPopup.
 */
using Peltalix.Nonogram.CodeBase.UI;

namespace Peltalix.Nonogram.CodeBase.Menu
{
	public class GlobalUiService : UIService
	{
	}
}
