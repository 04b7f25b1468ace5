/*
 * Stub dialog whose OpenFileDialog ignores its title and filter, logs a warning and returns an
 * empty string.
 */
using UnityEngine;

namespace Peltalix.Nonogram.Plugins.Windows
{
	public class WindowsFileDialog
	{
		public string OpenFileDialog(string title, string filter)
		{
			Debug.LogWarning("WindowsFileDialog is only supported on Windows platforms");
			return string.Empty;

		}
	}
}
