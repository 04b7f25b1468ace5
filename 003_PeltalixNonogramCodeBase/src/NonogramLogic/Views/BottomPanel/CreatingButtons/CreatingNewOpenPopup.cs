/*
 * Button behaviour for the bottom panel. When clicked, it opens the custom-nonogram creation popup
 * through the injected UI service. It then initializes that popup with the nonogram currently
 * selected in the injected nonogram service.
 */
using Peltalix.Nonogram.CodeBase.Menu;
using Peltalix.Nonogram.CodeBase.Menu.CreateCustom;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using Peltalix.DI;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.BottomPanel.CreatingButtons
{
    public class CreatingNewOpenPopup : MonoBehaviour
    {
        [Inject]
        private INonogramService _nonogramService;

        [Inject]
        private GlobalUiService _globalUiService;

        private Button _button;

        private void Awake()
        {
            // Awake runs before OnEnable, so the button is cached before any listener is attached.
            _button = GetComponent<Button>();
        }

        private void OnEnable()
        {
            // The handler is subscribed on enable and removed on disable, so it stays attached
            // only while the object is active and does not stack across enable cycles.
            _button.onClick.AddListener(OnOpenCreatePopup);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(OnOpenCreatePopup);
        }

        private void OnOpenCreatePopup()
        {
            // Initialize is called on the window that ShowWindow returns, so the popup gets the
            // selection current at the moment of the click.
            _globalUiService.ShowWindow<CreateCustomNonogramPopup>(true).Initialize(_nonogramService.SelectedNonogram);
        }
    }
}
