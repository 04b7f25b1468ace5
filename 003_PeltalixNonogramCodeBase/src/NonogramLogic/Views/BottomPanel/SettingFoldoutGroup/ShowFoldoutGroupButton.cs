/*
 * Opens and collapses a settings popup by animating its vertical layout spacing. Both its own
 * button and a shared signal carrying the wanted state drive it. The button listener is tied to
 * OnEnable/OnDisable, while the signal subscription is tied to Start/OnDestroy. Opening and
 * closing share one tween field, so each new animation stops the running one before it starts.
 */
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.UI.Signals;
using Peltalix.Tools.Tween;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.BottomPanel.SettingFoldoutGroup
{
    public class ShowFoldoutGroupButton : MonoBehaviour
    {
        /// <summary>
        /// Negative spacing pulls the popup's children on top of one another. The collapsed layout
        /// starts and ends at this value.
        /// </summary>
        private const float SettingPopupSpacingDefault = -175f;
        
        [Inject] private ChangeStateSettingsButtonsSignal _changeStateSettingsButtonsSignal;
        [SerializeField] private Button _openSettingsButton;
        [SerializeField] private Image _openSettingsImage;
        [SerializeField] private VerticalLayoutGroup _settingPopup;
        
        private Tween _tween;

        private void OnEnable()
        {
            _openSettingsButton.onClick.AddListener(SwitchSettingsState);
        }

        private void Start()
        {
            // The popup starts hidden, so the first button click opens it.
            _settingPopup.gameObject.SetActive(false);
            _changeStateSettingsButtonsSignal.Subscribe(OnChangeStateSettingsButton);
        }

        protected void OnDestroy()
        {
            _changeStateSettingsButtonsSignal.Unsubscribe(OnChangeStateSettingsButton);
        }

        private void OnDisable()
        {
            _openSettingsButton.onClick.RemoveListener(SwitchSettingsState);
        }

        private void OnChangeStateSettingsButton(bool state)
        {
            if (state)
            {
                OpenSettings();
            }
            else
            {
                CloseSettings();
            }
        }

        private void SwitchSettingsState()
        {
            // activeSelf serves as the open flag. During a collapse the popup stays active until
            // the tween completes, so a click at that moment opens it again.
            if (_settingPopup.gameObject.activeSelf)
            {
                CloseSettings();
            }
            else
            {
                OpenSettings();
            }
        }

        private void OpenSettings()
        {
            _openSettingsImage.transform.localScale = new Vector3(1, -1, 1);
            _settingPopup.gameObject.SetActive(true);
            _tween?.Stop();
            _settingPopup.spacing = SettingPopupSpacingDefault;
            // Spacing is reset to the collapsed value first, so every opening runs from -175 to 25
            // over 0.1 seconds, even if a close was halfway through.
            _tween = PeltalixTween.ToFloat(_settingPopup.spacing, 25f, 0.1f).OnUpdate(f => { _settingPopup.spacing = f; });
        }

        private void CloseSettings()
        {
            _openSettingsImage.transform.localScale = Vector3.one;
            // The popup is hidden only once the collapse finishes; a running open tween is stopped.
            _tween?.Stop();
            _tween = PeltalixTween.ToFloat(_settingPopup.spacing, SettingPopupSpacingDefault, 0.15f)
                .OnUpdate(f => { _settingPopup.spacing = f;})
                .OnComplete(() => { _settingPopup.gameObject.SetActive(false); });
        }
    }
}
