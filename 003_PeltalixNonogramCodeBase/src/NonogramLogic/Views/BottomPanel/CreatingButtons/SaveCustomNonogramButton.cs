/*
 * Saves the nonogram being authored and returns to the main menu when its button is clicked. The
 * shared static CreatingNonogram and the injected grid's raw cells go together to the injected
 * creator, so both must be ready before the click.
 */
using Peltalix.Nonogram.CodeBase.CreateNonogram;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using Peltalix.Nonogram.CodeBase.SharedData;
using Peltalix.DI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.BottomPanel.CreatingButtons
{
    [RequireComponent(typeof(Button))]
    public class SaveCustomNonogramButton : MonoBehaviour
    {
        [Inject]
        private IGrid _grid;

        [Inject]
        private INonogramCreator _customNonogramCreator;
        
        private Button _button;

        private void Awake()
        {
            _button = GetComponent<Button>();
        }

        private void OnEnable()
        {
            _button.onClick.AddListener(OnSave);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(OnSave);
        }

        private void OnSave()
        {
            // With no nonogram in progress there is nothing to save the grid into, so the click
            // only logs an error and stays in this scene.
            if (GlobalSharedData.CreatingNonogram == null)
            {
                Debug.LogError("CreatingNonogram is null");
                return;
            }
            
            // Save runs before the scene load, so the grid is read while this scene is still
            // loaded.
            _customNonogramCreator.Save(GlobalSharedData.CreatingNonogram, _grid.RawGrid);
            SceneManager.LoadScene((int)SceneType.MainMenu);
        }
    }
}
