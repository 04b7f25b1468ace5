/*
 * Declares a single operation that returns a bool and fills an out list of TrivialLine values, and
 * joins nonogram initialization.
 */
using System.Collections.Generic;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Impl;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api
{
    public interface ITrivialLineHandler : INonogramInitialize
    {
        bool HandleTrivialLines(out List<TrivialLine> trivialLines);
    }
}
