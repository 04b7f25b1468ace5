/*
 * Picks a HintType at random; the extension form ignores its receiver.
 */
using System;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Random = UnityEngine.Random;

namespace Peltalix.Nonogram.CodeBase.Extensions
{
    public static class EnumExtensions
    {
        public static HintType GetRandom(this HintType hintType)
        {
            // The int overload of Range excludes its upper bound, giving indices 0 to count minus
            // one.
            return (HintType)Random.Range(0, Enum.GetValues(typeof(HintType)).Length);
        }

        public static HintType GetRandom()
        {
            return (HintType)Random.Range(0, Enum.GetValues(typeof(HintType)).Length);
        }
    }
}
