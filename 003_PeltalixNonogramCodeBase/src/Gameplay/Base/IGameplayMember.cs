/*
 * Contract for objects that receive a GameplayState through OnChangeState.
 */
namespace Peltalix.Nonogram.CodeBase.Gameplay.Base
{
    public interface IGameplayMember
    {
        void OnChangeState(GameplayState state);
    }
}
