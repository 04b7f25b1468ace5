/*
 * Keeps a hint button's count label and clickability in step with the hint service. It refreshes
 * once at Start and again on every OnHintUsed event. A click only calls TryUse and relies on that
 * event to update the view.
 */
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.BottomPanel
{
    public class HintButton : MonoBehaviour
    {
        [Inject] private IHints _hints;
        [SerializeField] private Button _button;
        [SerializeField] private TMP_Text _hintAmount;

        private void Start()
        {
            _hints.OnHintUsed += OnHintUsed;
            _button.onClick.AddListener(OnUseHint);
            OnHintUsed();
        }

        private void OnDestroy()
        {
            _hints.OnHintUsed -= OnHintUsed;
            _button.onClick.RemoveListener(OnUseHint);
        }

        private void OnHintUsed()
        {
            _hintAmount.SetText(_hints.Amount.ToString());
            // The button becomes non-clickable whenever CanUse reports that no hint is available.
            _button.interactable = _hints.CanUse();
        }

        private void OnUseHint()
        {
            _hints.TryUse();
        }
    }
}
