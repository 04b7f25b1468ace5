/*
 * Popup of actions for one custom nonogram. Initialize replaces any earlier listeners, so
 * reopening it for another nonogram never fires the old ones. It binds edit, delete and duplicate
 * to invoke their callback with the captured data and then hide the popup. Null callbacks are
 * skipped, but the popup still hides.
 */
using System;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.Menu.CreateCustom
{
    public class OnSelectCustomNonogramPopup : BaseWindow
    {
        [SerializeField] private Button _edit;
        [SerializeField] private Button _delete;
        [SerializeField] private Button _duplicate;

        public void Initialize(NonogramData data, Action<NonogramData> onEdit, Action<NonogramData> onDelete,
            Action<NonogramData> onDuplicate)
        {
            _edit.onClick.RemoveAllListeners();
            _delete.onClick.RemoveAllListeners();
            _duplicate.onClick.RemoveAllListeners();

            _edit.onClick.AddListener(() =>
            {
                onEdit?.Invoke(data);
                Hide();
            });

            _delete.onClick.AddListener(() =>
            {
                onDelete?.Invoke(data);
                Hide();
            });

            _duplicate.onClick.AddListener(() =>
            {
                onDuplicate?.Invoke(data);
                Hide();
            });
        }
    }
}
