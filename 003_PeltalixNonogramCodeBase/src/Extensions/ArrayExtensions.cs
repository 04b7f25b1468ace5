/*
 * Logs an array or a list to the Unity console as one line: the prefix, a space, then each item's
 * ToString followed by a comma inside brackets, so prefix "P" with items 1 and 2 gives "P [1,2,]".
 */
using System.Collections.Generic;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.Extensions
{
    public static class ArrayExtensions
    {
        public static void DebugLogArray<T>(this T[] array, string prefix)
        {
            string result = prefix + " [";
            foreach (var item in array)
                result += $"{item}" + ",";

            result += "]";
            Debug.Log(result);
        }

        public static void DebugLogArray<T>(this List<T> array, string prefix)
        {
            string result = prefix + " [";
            foreach (var item in array)
                result += $"{item}" + ",";

            result += "]";
            Debug.Log(result);
        }
    }
}
