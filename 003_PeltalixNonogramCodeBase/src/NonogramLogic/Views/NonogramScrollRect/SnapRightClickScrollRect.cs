/*
 * Drags move content in 81-unit steps on each enabled axis, measured from drag start.
 */
namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.NonogramScrollRect
{
    public class SnapRightClickScrollRect : RightClickScrollRect
    {
        protected override int HorizontalSnapSize => 81;
        protected override int VerticalSnapSize => 81;
    }
}
