/*
 * Flat, serializable form of a 2D int grid, with the first index as x (Width) and the second as y
 * (Height). Cells are stored row by row, so ToArray restores the int[,] layout.
 */
using System;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Data
{
    [Serializable]
    public class SerializableGrid
    {
        public int Width;
        public int Height;
        public int[] Data;
        
        public int this[int x, int y]
        {
            // Row-major index: in a grid 3 wide, the cell at x 2, y 1 maps to 1*3+2 = 5.
            get => Data[y * Width + x];
            set => Data[y * Width + x] = value;
        }


        public SerializableGrid() { }

        public SerializableGrid(int width, int height)
        {
            Width = width;
            Height = height;
            Data = new int[width * height];
        }

        public SerializableGrid(int[,] grid)
        {
            Width = grid.GetLength(0);
            Height = grid.GetLength(1);
            Data = new int[Width * Height];
            for (var y = 0; y < Height; y++)
            for (var x = 0; x < Width; x++)
                Data[y * Width + x] = grid[x, y];
        }

        public int[,] ToArray()
        {
            // Builds a new array on every call, so callers can change it without touching Data.
            var result = new int[Width, Height];
            for (var y = 0; y < Height; y++)
            for (var x = 0; x < Width; x++)
                result[x, y] = this.Data[y * Width + x];
            return result;
        }
    }
}
