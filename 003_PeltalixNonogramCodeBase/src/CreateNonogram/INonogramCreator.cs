/*
 * Contract for saving, duplicating and deleting NonogramData, with an OnUpdateNonograms event. One
 * Save overload also takes an int grid.
 */
using System;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;

namespace Peltalix.Nonogram.CodeBase.CreateNonogram
{
    public interface INonogramCreator
    {
        event Action OnUpdateNonograms;
        void Save(NonogramData nonogramData);
        void Save(NonogramData reference, int[,] grid);
        void Duplicate(NonogramData reference);
        void Delete(NonogramData reference);
    }
}
