/*
 * Contract to set the GameplayState and to register or unregister IGameplayMember instances.
 */
namespace Peltalix.Nonogram.CodeBase.Gameplay.Base
{
    public interface IGameplayStateController
    {
        void SetState(GameplayState state);

        void Register(IGameplayMember gameplayMember);

        void Unregister(IGameplayMember gameplayMember);
    }
}
