/*
 * Keeps the current gameplay state and the members that follow it. Register adds a member and
 * hands it the present state at once, while SetState stores the new state and then calls each
 * member in registration order. A member registered twice is called twice, and Unregister removes
 * one entry.
 */
using System.Collections.Generic;
using Peltalix.Nonogram.CodeBase.Gameplay.Base;

namespace Peltalix.Nonogram.CodeBase.Gameplay
{
    public class GameplayStateController : IGameplayStateController
    {
        private readonly List<IGameplayMember> _members = new List<IGameplayMember>();

        public GameplayState State { get; private set; }

        public void Register(IGameplayMember gameplayMember)
        {
            _members.Add(gameplayMember);
            gameplayMember.OnChangeState(State);
        }

        public void Unregister(IGameplayMember gameplayMember)
        {
            _members.Remove(gameplayMember);
        }

        public void SetState(GameplayState state)
        {
            State = state;

            foreach (var member in _members)
            {
                member.OnChangeState(state);
            }
        }
    }
}
