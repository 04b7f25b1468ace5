/*
 * Lets the undo button be clicked only while the move-back service reports that a step can be
 * undone. This is checked at Start, after each save event from the save handler, and right after
 * every click.
 */
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.BottomPanel
{
    public class MoveBackButton : MonoBehaviour
    {
        [Inject] private IMoveBack _moveBack;
        [Inject] private INonogramSaveHandler _saveHandler;
        
        [SerializeField] private Button _moveBackButton;

        private void Start()
        {
            _saveHandler.OnSavedAction += OnSavedHandler;
            _moveBackButton.onClick.AddListener(OnClickMoveBackButton);
            _moveBackButton.interactable = _moveBack.CanMoveBack();
        }

        private void OnDestroy()
        {
            _saveHandler.OnSavedAction -= OnSavedHandler;
            _moveBackButton.onClick.RemoveListener(OnClickMoveBackButton);
        }

        private void OnSavedHandler()
        {
            _moveBackButton.interactable = _moveBack.CanMoveBack();
        }

        private void OnClickMoveBackButton()
        {
            _moveBack.TryMoveBack();
            // The check runs again after TryMoveBack, so the button turns off as soon as the last
            // undoable step has been used, for example after one click when a single step remains.
            _moveBackButton.interactable = _moveBack.CanMoveBack();
        }
    }
}
