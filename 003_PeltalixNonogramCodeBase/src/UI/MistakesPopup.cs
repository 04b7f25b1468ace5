/*
 * Popup offering to reveal mistakes, with a toggle whose state is reported and then reset by
 * either button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.UI
{
	public class MistakesPopup : BaseWindow
	{
		[SerializeField] private Button _showMistakes;
		[SerializeField] private Button _hide;
		[SerializeField] private Toggle _notShowToggle;

		
		public void Initialize(Action onShowMistakes, Action<bool> notShowMistakesPopup)
		{
			// Listeners are added without clearing and are removed in OnDisable, so Initialize
			// must run again before each showing.
			_showMistakes.onClick.AddListener(() =>
			{
				Hide();
				
				notShowMistakesPopup?.Invoke(_notShowToggle.isOn);
				_notShowToggle.isOn = false;
				
				onShowMistakes?.Invoke();
			});

			_hide.onClick.AddListener(() =>
			{
				notShowMistakesPopup?.Invoke(_notShowToggle.isOn);
				_notShowToggle.isOn = false;
				
				Hide();
			});
		}

		private void OnDisable()
		{
			_showMistakes.onClick.RemoveAllListeners();
			_hide.onClick.RemoveAllListeners();
		}
	}
}
