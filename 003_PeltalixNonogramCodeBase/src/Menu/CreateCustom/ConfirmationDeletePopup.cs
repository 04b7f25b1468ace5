/*
 * Popup that asks before a deletion. Initialize clears earlier listeners so reuse never stacks
 * callbacks, then makes accept run the given action and hide, and makes exit only hide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.Menu.CreateCustom
{
    public class ConfirmationDeletePopup : Peltalix.Nonogram.CodeBase.UI.BaseWindow
    {
        [SerializeField] private Button _accept;
        [SerializeField] private Button _exit;

        public void Initialize(Action onAccept)
        {
            _accept.onClick.RemoveAllListeners();
            _exit.onClick.RemoveAllListeners();

            _accept.onClick.AddListener(() =>
            {
                onAccept?.Invoke();
                Hide();
            });

            _exit.onClick.AddListener(Hide);
        }
    }
}
