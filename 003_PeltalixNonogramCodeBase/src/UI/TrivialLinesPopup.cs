/*
 * Popup whose show-lines button hides it and then runs the callback; listeners are cleared on
 * disable, so Initialize must run before each showing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.UI
{
	public class TrivialLinesPopup : BaseWindow
	{
		[SerializeField] private Button _showLines;
		[SerializeField] private Button _hide;
		
		public void Initialize(Action onShowLines)
		{
			_showLines.onClick.AddListener(() =>
			{
				Hide();
				
				onShowLines?.Invoke();
			});

			_hide.onClick.AddListener(Hide);
		}

		private void OnDisable()
		{
			_showLines.onClick.RemoveAllListeners();
			_hide.onClick.RemoveAllListeners();
		}
	}
}
