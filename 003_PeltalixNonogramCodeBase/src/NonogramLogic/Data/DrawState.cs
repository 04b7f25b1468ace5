/*
 * Enum with explicit values Color = 0 and Empty = 1, so default(DrawState) is Color.
 */
namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Data
{
    public enum DrawState
    {
        Color = 0,
        Empty = 1
    }
}
