/*
 * Popup that binds its restart, view and close buttons to the actions passed to Initialize; close
 * only hides the popup.
 */
using System;
using Peltalix.Nonogram.CodeBase.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.Menu.Levels
{
    public class ConfirmationStartLevel : BaseWindow
    {
        [SerializeField]
        private Button _restartButton;
        [SerializeField]
        private Button _viewButton;
        [SerializeField]
        private Button _close;

        public void Initialize(Action onRestart, Action onViewLevel)
        {
            // Listeners are cleared before adding, so calling Initialize again when the popup
            // reopens doesn't also run the old callbacks; null actions do nothing.
            _restartButton.onClick.RemoveAllListeners();
            _restartButton.onClick.AddListener(() => onRestart?.Invoke());
            _viewButton.onClick.RemoveAllListeners();
            _viewButton.onClick.AddListener(() => onViewLevel?.Invoke());
            _close.onClick.RemoveAllListeners();
            _close.onClick.AddListener(Hide);
        }
    }
}
