/*
 * Adds nothing to UIService; menus inject it to switch between windows.
 */
using Peltalix.Nonogram.CodeBase.UI;

namespace Peltalix.Nonogram.CodeBase.Menu.UIServices
{
	public class WindowUiService : UIService
	{
	}
}
