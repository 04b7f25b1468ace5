/*
 * Adds nothing to UIService; level windows inject it to show ConfirmationStartLevel.
 */
using Peltalix.Nonogram.CodeBase.UI;

namespace Peltalix.Nonogram.CodeBase.Menu.UIServices
{
	public class PopupUIService : UIService { }
}
