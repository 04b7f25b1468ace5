/*
 * Declares an empty class that holds no data and has no behavior.
 */
namespace Peltalix.Nonogram.CodeBase.CreateNonogram
{
    public class NonogramCreateData
    {
    }
}
