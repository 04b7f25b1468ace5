/*
 * Registry of every BaseWindow under this object, including inactive ones, collected once in
 * Awake. Windows are looked up by exact runtime type, so a subclass does not match a request for
 * its base type.
 */
using System.Linq;
using UnityEngine;
using Peltalix.Nonogram.CodeBase.UI;

namespace Peltalix.Nonogram.CodeBase.UI
{
	public class UIService : MonoBehaviour
	{
		private BaseWindow[] _windows;
		
		private void Awake()
		{
			_windows = GetComponentsInChildren<BaseWindow>(true);
		}
		
		public T ShowWindow<T>(bool hideOther = true) where T : BaseWindow
		{
			BaseWindow window = _windows.FirstOrDefault(w => w.GetType() == typeof(T));

			if (window != null)
			{
				if (hideOther)
				{
					// HideAll also hides the requested window itself, just before it is shown
					// again.
					HideAll();
				}

				window.Show();
			}
			else
			{
				Debug.LogError($"Window {typeof(T)} not found");
			}

			// Returns null when no window of type T exists.
			return window as T;
		}
		
		public void HideWindow<T>() where T : BaseWindow
		{
			BaseWindow window = _windows.FirstOrDefault(w => w.GetType() == typeof(T));

			if (window != null)
			{
				window.Hide();
			}
			else
			{
				Debug.LogError($"Window {typeof(T)} not found");
			}
		}
		
		public bool AnyWindowOpen()
		{
			return _windows.Any(w => w.isActiveAndEnabled);
		}

		public void HideAll()
		{
			foreach (var window in _windows)
			{
				window.Hide();
			}
		}
	}
}
