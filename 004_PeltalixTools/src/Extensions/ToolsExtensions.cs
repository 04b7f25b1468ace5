using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Tools
{
    public static class ToolsExtensions
    {
        /// <summary>
        /// A random element; the list must not be empty.
        /// </summary>
        public static T GetRandom<T>(this IList<T> list)
        {
            return list[Random.Range(0, list.Count)];
        }

        public static void SetAlpha(this Graphic graphic, float alpha)
        {
            var color = graphic.color;
            color.a = alpha;
            graphic.color = color;
        }
    }
}
