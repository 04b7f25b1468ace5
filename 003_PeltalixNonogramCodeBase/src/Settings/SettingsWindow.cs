/*
 * Lets the player edit the settings in a window. On enable it turns off the settings buttons
 * through a signal, wires up the controls and fills them from ISettings; on disable it unwires
 * them. Each control change copies the current SettingsData, changes one field and assigns the
 * copy to ISettings.Settings, which saves it at once. The delay field is held to whole numbers
 * from 0 to 60.
 */
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.UI;
using Peltalix.Nonogram.CodeBase.UI.Signals;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.Settings
{
    public class SettingsWindow: BaseWindow
    {
        [Inject]
        private ISettings _settings;
        [Inject]
        private ChangeStateSettingsButtonsSignal _changeStateSettingsButtonsSignal;
        
        [SerializeField]
        private Toggle _showMistakes;
        [SerializeField]
        private GameObject _enterMistakesDelayGameObject;
        [SerializeField]
        private TMP_InputField _enterMistakesDelayInput;
        [SerializeField]
        private Toggle _foundTrivialLines;
        [SerializeField]
        private Toggle _markFreeLines;
        [SerializeField]
        private Button _backgroundClose;
        [SerializeField]
        private Button _close;

        /// <summary>
        /// Inclusive bounds for the mistakes delay the player types.
        /// </summary>
        private const int SecondLimitMin = 0;
        private const int SecondLimitMax = 60;
        
        private void OnEnable()
        {
            // The null-conditional call lets the window run when no signal was injected.
            _changeStateSettingsButtonsSignal?.Fire(false);
            
            _showMistakes.onValueChanged.AddListener(OnShowMistakesChanged);
            _foundTrivialLines.onValueChanged.AddListener(OnFoundTrivialLinesChanged);
            _markFreeLines.onValueChanged.AddListener(OnMarkFreeLinesChanged);
            _enterMistakesDelayInput.onValueChanged.AddListener(OnEnterMistakesDelayChanged);
            _backgroundClose.onClick.AddListener(Hide);
            _close.onClick.AddListener(Hide);

            // The listeners are already attached at this point, so any control whose value changes
            // while it is filled also writes that value back through ISettings.
            _showMistakes.isOn = _settings.Settings.ShowMistakes;
            _foundTrivialLines.isOn = _settings.Settings.ShowTrivialLines;
            _markFreeLines.isOn = _settings.Settings.AutoCloseCompletedLines;

            // The delay input is visible only while showing mistakes is on, both here and in
            // OnShowMistakesChanged.
            _enterMistakesDelayGameObject.SetActive(_showMistakes.isOn);
            _enterMistakesDelayInput.text = _settings.Settings.ShowMistakesDelay.ToString();
        }
        
        private void Start()
        {
            _changeStateSettingsButtonsSignal?.Fire(false);
        }

        private void OnDisable()
        {
            _showMistakes.onValueChanged.RemoveListener(OnShowMistakesChanged);
            _foundTrivialLines.onValueChanged.RemoveListener(OnFoundTrivialLinesChanged);
            _markFreeLines.onValueChanged.RemoveListener(OnMarkFreeLinesChanged);
            _enterMistakesDelayInput.onValueChanged.RemoveListener(OnEnterMistakesDelayChanged);
            _backgroundClose.onClick.RemoveListener(Hide);
            _close.onClick.RemoveListener(Hide);
        }

        private void OnEnterMistakesDelayChanged(string seconds)
        {
            // Text that does not parse, including an empty field, becomes -1, and the clamp below
            // then turns it into 0.
            if (int.TryParse(seconds, out int secondsInt) == false)
                secondsInt = -1;

            if (secondsInt < SecondLimitMin || secondsInt > SecondLimitMax)
            {
                // For example, "75" clamps to 60 and "abc" to 0. Rewriting the text raises this
                // handler again with the clamped string, which then passes straight through.
                secondsInt = Mathf.Clamp(secondsInt, SecondLimitMin, SecondLimitMax);
                _enterMistakesDelayInput.text = secondsInt.ToString();
            }
            
            _settings.Settings = new SettingsData(_settings.Settings){ShowMistakesDelay = secondsInt};
        }

        private void OnShowMistakesChanged(bool isOn)
        {
            _enterMistakesDelayGameObject.SetActive(isOn);
            _settings.Settings = new SettingsData(_settings.Settings){ShowMistakes = isOn};
        }

        private void OnMarkFreeLinesChanged(bool isOn)
        {
            _settings.Settings = new SettingsData(_settings.Settings){AutoCloseCompletedLines = isOn};
        }

        private void OnFoundTrivialLinesChanged(bool isOn)
        {
            _settings.Settings = new SettingsData(_settings.Settings){ShowTrivialLines = isOn};
        }
    }
}
