/*
 * After the base class handles a state change, shows the gameplay button only in the Gameplay
 * state and the creating button only in the Creating state; in any other state both buttons are
 * hidden.
 */
using Peltalix.Nonogram.CodeBase.Gameplay;
using Peltalix.Nonogram.CodeBase.Gameplay.Base;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.BottomPanel.HUD
{
    public class Hud : BaseMonoBehGameplayMember
    {
        [SerializeField] private GameObject _gameplayButton;
        [SerializeField] private GameObject _creatingButton;

        public override void OnChangeState(GameplayState state)
        {
            base.OnChangeState(state);
            _gameplayButton.gameObject.SetActive(state == GameplayState.Gameplay);
            _creatingButton.gameObject.SetActive(state == GameplayState.Creating);
        }
    }
}
