/*
 * Enum with two values, Row and Column, for hint lines.
 */
namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Data
{
    public enum HintType
    {
        Row,
        Column
    }
}
