/*
 * Serializable puzzle definition: the solution grid, stored flattened in SerializableGrid, plus a
 * palette, row and column clue lists, an Id and a Name. Grid values above zero index the palette
 * starting from 1; GetColorByGrid turns a grid into colors, and GetPreview turns those colors into
 * a cached preview texture. Members used only at runtime are excluded from JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Preview;
using Peltalix.Tools;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Data
{
    [Serializable]
    public class NonogramData
    {
        [SerializeField] 
        private SerializableGrid _serializableGrid; 
        
        [SerializeField]
        private List<Color> _palette = new();

        [SerializeField] 
        private List<SerializableLineDataArray> _columns = new();
        [SerializeField] 
        private List<SerializableLineDataArray> _rows = new();

        public string Id = "";
        public string Name = "Untitled";
        [JsonIgnore]
        public Sprite Preview;
        
        [JsonIgnore] 
        private Dictionary<Color, PreviewData> _previewData;
        [JsonIgnore]
        public bool IsColored => _palette.Count > 1;
        
        public int[,] Grid
        {
            // Each read rebuilds a fresh int[,] from the flattened data, or returns null when
            // there is none; Width and Height read it too, so each of those reads copies the grid.
            get => _serializableGrid?.ToArray();
            set => _serializableGrid = new SerializableGrid(value);
        }
        public List<SerializableLineDataArray> Columns
        {
            get => _columns;
            private set => _columns = value;
        }
        public List<SerializableLineDataArray> Rows
        {
            get => _rows;
            private set => _rows = value;
        }
        
        public List<Color> Palette
        {
            get => _palette;
            set => _palette = value;
        }

        /// <summary>
        /// Width is dimension 0 and Height is dimension 1 of Grid; both are 0 when no grid is set.
        /// </summary>
        public int Width => Grid?.GetLength(0) ?? 0;
        public int Height => Grid?.GetLength(1) ?? 0;

        public NonogramData()
        { }
        /// <summary>
        /// Grid is copied into a new SerializableGrid, but Columns, Rows and Palette stay the same
        /// list objects, so changing them affects both instances.
        /// </summary>
        public NonogramData(NonogramData nonogramData)
        {
            Id = nonogramData.Id;
            Name = nonogramData.Name;
            Grid = nonogramData.Grid;
            Columns = nonogramData.Columns;
            Rows = nonogramData.Rows;
            Palette = nonogramData.Palette;
        }

        public NonogramData(int[,] grid, List<SerializableLineDataArray> columns, List<SerializableLineDataArray> rows, List<Color> palette)
        {
            Grid = grid;
            Columns = columns;
            Rows = rows;
            Palette = palette;
            
            if (string.IsNullOrEmpty(Id))
                Id = Guid.NewGuid().ToString();
            
            if (string.IsNullOrEmpty(Name))
                Name = $"Nonogram {Width}x{Height}";
        }

        /// <summary>
        /// Returns the preview cached for this transparent color while its texture still exists.
        /// Otherwise it regenerates the preview and replaces the cache with a dictionary that holds
        /// only the new entry.
        /// </summary>
        public PreviewData GetPreview(Color transparentColor)
        {
            if (_previewData != null
                && _previewData.TryGetValue(transparentColor, out var previewData)
                && previewData.Texture != null)
            {
                return previewData;
            }

            _previewData = new ();
            var toAdd = PreviewTextureCreator.GeneratePreview(GetColorByGrid(Grid),transparentColor);
            _previewData.Add(transparentColor, toAdd);
            return toAdd;
        }

        public Color[,] GetColorByGrid(int[,] grid)
        {
            var result = new Color[grid.GetLength(0), grid.GetLength(1)];
            for (var y = 0; y < grid.GetLength(0); y++)
            {
                for (var x = 0; x < grid.GetLength(1); x++)
                {
                    var colorIndex = grid[y, x];
                    // Palette indices are 1-based: a value of 2 takes _palette[1], while 0 and
                    // negative values become Color.clear. Indices keep their order, so result[i,j]
                    // matches grid[i,j].
                    result[y,x] = colorIndex > 0 ? _palette[colorIndex-1] :  Color.clear;
                }
            }
            return result;
        }
    }
}
