/*
 * Read-only access to two NonogramData lists: Nonograms and CustomNonograms.
 */
using System.Collections.Generic;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;

namespace Peltalix.Nonogram.CodeBase.CreateNonogram
{
    public interface INonogramsList
    {
        IReadOnlyList<NonogramData> Nonograms { get; }
        IReadOnlyList<NonogramData> CustomNonograms { get; }
    }
}
