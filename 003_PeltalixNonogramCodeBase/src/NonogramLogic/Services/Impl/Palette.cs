/*
 * Holds the current nonogram's colour palette as a map from one-based indices to colours, and
 * tracks the selected colour. Initialize rebuilds the map from the puzzle's palette list and
 * registers for state changes. Outside Gameplay, adding, removing or replacing a colour edits that
 * list, saves the puzzle through the creator and rebuilds the map. It then raises OnUpdatePalette
 * with the old and new index–colour pairs, using null for a side that does not exist.
 */
using System;
using System.Collections.Generic;
using Peltalix.Nonogram.CodeBase.CreateNonogram;
using Peltalix.Nonogram.CodeBase.Extensions;
using Peltalix.Nonogram.CodeBase.Gameplay;
using Peltalix.Nonogram.CodeBase.Gameplay.Base;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Save;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Impl
{
    public class Palette : IPalette, INonogramInitialize, IGameplayMember
    {
        public event Action<Color?> OnChangeColor;
        public event Action<KeyValuePair<int, Color>?, KeyValuePair<int, Color>?> OnUpdatePalette;
        public Color? SelectedColor { get; private set; }
        public int? SelectedColorIndex { get; private set; }
        public IReadOnlyDictionary<int, Color> ColorsByIndex => _colorsByIndex;
        /// <summary>
        /// Keys start at 1, so index 0 never names a colour. Example: palette red, blue gives 1 for
        /// red and 2 for blue.
        /// </summary>
        private Dictionary<int, Color> _colorsByIndex = new Dictionary<int, Color>();
        [Peltalix.DI.Inject] private INonogramCreator _nonogramCreator;
        [Peltalix.DI.Inject] private IGameplayStateController _gameplayStateController;
        private NonogramData _nonogramData;
        private GameplayState _state;
        
        public void Initialize(NonogramData nonogramData, NonogramSaveData saveData)
        {
            _nonogramData = nonogramData;
            _colorsByIndex.Clear();
            for (int i = 0; i < nonogramData.Palette.Count; i++)
            {
                var color = nonogramData.Palette[i];
                _colorsByIndex.Add(i + 1, color);
            }
            _gameplayStateController.Register(this);
        }

        public void OnChangeState(GameplayState state)
        {
            _state = state;
        }

        /// <summary>
        /// An index with no colour makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public Color GetColorByIndex(int index)
        {
            return _colorsByIndex[index];
        }
        
        public int GetIndexByColor(Color color)
        {
            return _colorsByIndex.GetKeyByValue(color);
        }
        
        /// <summary>
        /// Null clears the selection, which cell taps treat as drawing the none state. A colour
        /// outside the palette is logged and the previous selection stays.
        /// </summary>
        public void SelectColor(Color? color)
        {
            if(color.HasValue && !_colorsByIndex.ContainsValue(color.Value))
            {
                Debug.LogError($"Color {color} not in palette. Please, use only colors from palette");
                return;
            }
            SelectedColorIndex = color.HasValue ? _colorsByIndex.GetKeyByValue(color.Value) : null;
            SelectedColor = color;
            OnChangeColor?.Invoke(SelectedColor);
        }

        /// <summary>
        /// Editing is only for non-Gameplay states, like the puzzle editor.
        /// </summary>
        public void AddColor(Color color)
        {
            if (_state == GameplayState.Gameplay)
            {
                Debug.LogError("Can't add color to default nonogram");
                return;
            }
            // An appended colour takes the next index, one above the current highest.
            _nonogramData.Palette.Add(color);
            _nonogramCreator.Save(_nonogramData);
            // Reinitializing renumbers every index; after a removal, cells of later colours move
            // down with them (CellCanvas.OnUpdatePalette).
            Initialize(_nonogramData, null);
            var colorInfo = new KeyValuePair<int, Color>(GetIndexByColor(color), color);
            OnUpdatePalette?.Invoke(null, colorInfo);
        }
        
        public void RemoveColor(Color color)
        {
            if (_state == GameplayState.Gameplay)
            {
                Debug.LogError("Can't add color to default nonogram");
                return;
            }
            // The old index is read before removal, since after the rebuild the colour has none.
            // Example: red, blue, green minus blue sends (2, blue), and green moves to index 2.
            var oldColorInfo = new KeyValuePair<int, Color>(GetIndexByColor(color), color);
            _nonogramData.Palette.Remove(color);
            _nonogramCreator.Save(_nonogramData);
            Initialize(_nonogramData, null);
            OnUpdatePalette?.Invoke(oldColorInfo, null);
        }
        
        public void UpdateColor(Color from, Color to)
        {
            if (_state == GameplayState.Gameplay)
            {
                Debug.LogError("Can't add color to default nonogram");
                return;
            }
            var oldColorInfo = new KeyValuePair<int, Color>(GetIndexByColor(from), from);
            // The colour is replaced in place, so it keeps its position and index. From must be in
            // the palette: otherwise IndexOf returns -1 and the assignment throws.
            var index = _nonogramData.Palette.IndexOf(from);
            _nonogramData.Palette[index] = to;
            _nonogramCreator.Save(_nonogramData);
            Initialize(_nonogramData, null);
            var newColorInfo = new KeyValuePair<int, Color>(GetIndexByColor(to), to);
            OnUpdatePalette?.Invoke(oldColorInfo, newColorInfo);
        }
    }
}
