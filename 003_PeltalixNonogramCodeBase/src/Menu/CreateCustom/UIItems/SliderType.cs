/*
 * Enum of slider types with two values, Float and Integer.
 */
namespace Peltalix.Nonogram.CodeBase.Menu.CreateCustom.UIItems
{
    public enum SliderType
    {
        Float,
        Integer
    }
}
