/*
 * Level list of the player's own nonograms, built on the base level window. While enabled, it
 * listens to the create button and to the creator's update event, which rebuilds the list from the
 * custom nonograms. Clicking a level opens a popup offering edit, delete behind a confirmation, or
 * duplicate. Edit loads scene 1 behind a shade, with the chosen data as the creating nonogram.
 */
using System.Linq;
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.CreateNonogram;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Save;
using Peltalix.Nonogram.CodeBase.SharedData;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.Menu.CreateCustom
{
    public class CustomsNonogramWindow : Peltalix.Nonogram.CodeBase.Menu.Levels.LevelWindow
    {
        [Inject] private GlobalUiService _globalUiService;

        [Inject] private INonogramCreator _customNonogramCreator;
        [Inject] private INonogramsList _nonogramsList;

        [SerializeField] private Button _createNewNonogramButton;

        protected override bool NeedMaskName => false;

        protected override void OnEnable()
        {
            base.OnEnable();

            _createNewNonogramButton.onClick.AddListener(OnCreateNewNonogram);
            _customNonogramCreator.OnUpdateNonograms += OnUpdateNonograms;
        }

        protected override void OnDisable()
        {
            _createNewNonogramButton.onClick.RemoveListener(OnCreateNewNonogram);
            _customNonogramCreator.OnUpdateNonograms -= OnUpdateNonograms;
            // Base teardown runs last, after this class's own listeners are removed.
            base.OnDisable();
        }

        protected override void ClickLevel(NonogramData nonogramData, NonogramSaveData saveData)
        {
            _popupUIService.ShowWindow<OnSelectCustomNonogramPopup>(true)
                .Initialize(nonogramData, OnEdit, ShowConfirmationDelete, OnDuplicate);
        }

        private void ShowConfirmationDelete(NonogramData nonogramData)
        {
            // Deletion runs only when the confirmation's accept is pressed; the lambda captures
            // this nonogram.
            _popupUIService.ShowWindow<ConfirmationDeletePopup>(true)
                .Initialize(() => OnDelete(nonogramData));
        }

        private void OnDuplicate(NonogramData nonogramData)
        {
            _customNonogramCreator.Duplicate(nonogramData);
        }

        private void OnDelete(NonogramData nonogramData)
        {
            _customNonogramCreator.Delete(nonogramData);
        }

        private void OnUpdateNonograms()
        {
            SpawnLevels(_nonogramsList.CustomNonograms.ToList());
        }

        private void OnEdit(NonogramData nonogramData)
        {
            _shade.ShadeIn(() =>
            {
                // Passes the listed instance itself, not a copy, and leaves DraftData as it was.
                GlobalSharedData.CreatingNonogram = nonogramData;
                SceneManager.LoadScene(1);
            }, 0.5f);
        }

        private void OnCreateNewNonogram()
        {
            // Opens through the global UI service, while the other popups here use the popup
            // service.
            _globalUiService.ShowWindow<CreateCustomNonogramPopup>(true);
        }
    }
}
