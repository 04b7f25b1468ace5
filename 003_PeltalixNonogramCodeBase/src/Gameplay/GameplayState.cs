/*
 * Byte-backed enum with two modes, Gameplay and Creating.
 */
namespace Peltalix.Nonogram.CodeBase.Gameplay
{
    public enum GameplayState : byte
    {
        Gameplay,
        Creating,
    }
}
