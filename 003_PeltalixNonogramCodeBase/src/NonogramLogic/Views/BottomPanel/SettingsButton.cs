/*
 * Opens the settings window through the injected global UI service when its button is clicked.
 */
using Peltalix.Nonogram.CodeBase.Menu;
using Peltalix.Nonogram.CodeBase.Settings;
using Peltalix.DI;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.BottomPanel
{
    public class SettingsButton : MonoBehaviour
    {
        [Inject]
        private GlobalUiService _uiService;
        
        private Button _button;

        private void Awake()
        {
            // The button is cached here because Awake runs before OnEnable, which subscribes to
            // it.
            _button = GetComponent<Button>();
        }

        private void OnEnable()
        {
            // Subscribing on enable and unsubscribing on disable keeps a single handler attached,
            // and only while the object is active.
            _button.onClick.AddListener(OnOpenSettings);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(OnOpenSettings);
        }

        private void OnOpenSettings()
        {
            _uiService.ShowWindow<SettingsWindow>(true);
        }
    }
}
