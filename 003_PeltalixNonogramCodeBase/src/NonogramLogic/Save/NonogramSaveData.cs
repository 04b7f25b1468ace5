/*
 * Holds one puzzle's saved progress: its Id, hint count, completion flag and grid. The grid can be
 * cropped to the playing field by dropping the leading hint columns and rows.
 */
using System;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Save
{
    [Serializable]
    public class NonogramSaveData
    {
        public string Id { get; set; }


        public int HintsAmount { get; set; }
        
        public SerializableGrid Grid { get; set; }

        public bool Completed { get; set; }
        
        
        public NonogramSaveData()
        {
        }
        
        public NonogramSaveData(NonogramSaveData other)
        {
            Id = string.Copy(other.Id);
            Grid = new SerializableGrid(other.Grid.ToArray());
            HintsAmount = other.HintsAmount;
        }

        public NonogramSaveData(string id, SerializableGrid grid, int hintsAmount)
        {
            Id = id;
            Grid = grid;
            HintsAmount = hintsAmount;
        }

        public int[,] GetOnlyFieldGrid(int hintInColumn, int hintInRow)
        {
            int[,] anyGrid = Grid.ToArray();

            // The field is taken to start at (hintInColumn, hintInRow); e.g. a 15x12 grid with 5
            // and 2 yields a 10x10 field whose result[0,0] is anyGrid[5,2].
            int width = anyGrid.GetLength(0) - hintInColumn;
            int height = anyGrid.GetLength(1) - hintInRow;

            int[,] result = new int[width, height];

            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    result[i, j] = anyGrid[i + hintInColumn, j + hintInRow];
                }
            }

            return result;
        }
    }
}
