/*
 * Enum of three cell states: None, Fill and Empty. The default value is None.
 */
namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Data
{
    public enum CellState
    {
        None,
        Fill,
        Empty
    }
}
