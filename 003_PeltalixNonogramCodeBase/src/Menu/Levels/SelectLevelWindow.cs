/*
 * Level list that masks names. Clicking a level starts it, unless its save is completed; then a
 * popup lets the player either restart, which deletes the save first, or view the level with its
 * save kept.
 */
using Peltalix.GlobalVisual.Shade;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Save;
using Peltalix.Nonogram.CodeBase.SharedData;
using UnityEngine.SceneManagement;

namespace Peltalix.Nonogram.CodeBase.Menu.Levels
{
    public class SelectLevelWindow : LevelWindow
    {
        protected override bool NeedMaskName => true;

        protected override void ClickLevel(NonogramData nonogramData, NonogramSaveData saveData)
        {
            if (saveData is { Completed: true })
            {
                _popupUIService.ShowWindow<ConfirmationStartLevel>(true).Initialize(() => RestartLevel(nonogramData, saveData), () => StartLevel(nonogramData));
                return;
            }
            
            StartLevel(nonogramData);
        }

        private void StartLevel(NonogramData nonogramData)
        {
            // The selection is stored in GlobalSharedData before scene build index 1 loads, and
            // both steps run only when the ShadeIn callback fires, with 0.5 passed as its
            // duration.
            _shade.ShadeIn(() =>
            {
                GlobalSharedData.SelectedNonogram = nonogramData;
                SceneManager.LoadScene(1);
            }, 0.5f);
        }

        private void RestartLevel(NonogramData nonogramData, NonogramSaveData saveData)
        {
            _nonogramSaveModel.DeleteLevel(saveData);
            
            StartLevel(nonogramData);
        }
    }
}
