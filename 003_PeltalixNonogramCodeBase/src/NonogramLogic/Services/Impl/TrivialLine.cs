/*
 * Names one hint line, a row or a column by index, that the handler found trivial; ToString prints
 * both.
 */
using System;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Impl
{
    [Serializable]
    public class TrivialLine
    {
        public HintType HintType { get; set; }
        public int Index { get; set; }

        public override string ToString()
        {
            return $"TrivialLine {Index}: {HintType}";
        }
    }
}
