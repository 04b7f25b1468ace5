/*
 * Declares a color palette: colors keyed by integer index and a nullable current selection,
 * exposed both as a color and as its index. Colors are added, removed or replaced by value, not by
 * index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api
{
    public interface IPalette : INonogramInitialize
    {
        public event Action<Color?> OnChangeColor;
        /// <summary>
        /// Both arguments are optional index-color pairs, so either side of a palette change may be
        /// absent.
        /// </summary>
        public event Action<KeyValuePair<int, Color>?, KeyValuePair<int, Color>?> OnUpdatePalette;
        
        Color? SelectedColor { get; }
        int? SelectedColorIndex { get; }
        IReadOnlyDictionary<int, Color> ColorsByIndex { get; }

        Color GetColorByIndex(int index);
        void SelectColor(Color? color);
        void AddColor(Color color);
        void RemoveColor(Color color);
        void UpdateColor(Color from, Color to);
    }
}
