/*
 * Base for scene objects that follow the gameplay state. Start registers with the injected
 * controller, which at once pushes the current state into State, and OnDestroy unregisters;
 * overrides of either must call base.
 */
using Peltalix.DI;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.Gameplay.Base
{
    public abstract class BaseMonoBehGameplayMember : MonoBehaviour, IGameplayMember
    {
        [Inject] private IGameplayStateController _gameplayStateController;
        protected GameplayState State { get; private set; }

        public virtual void OnChangeState(GameplayState state)
        {
            State = state;
        }

        protected virtual void Start()
        {
            _gameplayStateController.Register(this);
        }

        protected virtual void OnDestroy()
        {
            _gameplayStateController.Unregister(this);
        }
    }
}
