/*
 * Finds hint lines whose blocks fit the line in exactly one way. Initialize must run first to
 * store the puzzle. HandleTrivialLines then checks every row against the width and every column
 * against the height, collecting rows before columns. A line counts when its blocks plus one gap
 * between each fill it exactly, or when enumerating every placement yields a single one.
 */
using System.Collections.Generic;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Save;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Impl
{
    public class TrivialLineHandler : ITrivialLineHandler, INonogramInitialize
    {
        private NonogramData _nonogramData;

        /// <summary>
        /// The save data is not used; calling HandleTrivialLines before this leaves _nonogramData
        /// null.
        /// </summary>
        public void Initialize(NonogramData nonogramData, NonogramSaveData saveData)
        {
            _nonogramData = nonogramData;
        }

        public bool HandleTrivialLines(out List<TrivialLine> trivialLines)
        {
            trivialLines = new List<TrivialLine>();

            for (int y = 0; y < _nonogramData.Height; y++)
            {
                if (IsLineTrival(_nonogramData.Rows[y], _nonogramData.Width))
                {
                    trivialLines.Add(new TrivialLine()
                    {
                        HintType = HintType.Row,
                        Index = y
                    });
                }
            }

            for (int x = 0; x < _nonogramData.Width; x++)
            {
                if (IsLineTrival(_nonogramData.Columns[x], _nonogramData.Height))
                {
                    trivialLines.Add(new TrivialLine()
                    {
                        HintType = HintType.Column,
                        Index = x
                    });
                }
            }

            return trivialLines.Count > 0;
        }


        private bool IsLineTrival(SerializableLineDataArray lineData, int lineLength)
        {
            // An empty hint line has no blocks to place and is never reported.
            if (lineData.Length == 0)
                return false;

            ColorData[] blocks = lineData.ToArray();
            int totalBlocksLength = 0;
            foreach (var colorData in blocks)
            {
                totalBlocksLength += colorData.Length;
            }

            // Fast path: e.g. blocks 3 and 1 in a line of 5 need 3+1+1 = 5 cells, so only one
            // placement exists.
            if (totalBlocksLength + blocks.Length - 1 == lineLength)
            {
                return true;
            }

            var possiblePositions = GenerateAllPossiblePositions(blocks, lineLength);

            // Zero placements, when the blocks cannot fit, also returns false.
            return possiblePositions.Count == 1;
        }

        private List<int[]> GenerateAllPossiblePositions(ColorData[] blocks, int lineLength)
        {
            var results = new List<int[]>();
            int[] currentPositions = new int[blocks.Length];

            GeneratePositionsRecursive(blocks, lineLength, 0, 0, currentPositions, results);

            return results;
        }

        private void GeneratePositionsRecursive(ColorData[] blocks, int lineLength,
            int blockIndex, int currentPosition, int[] currentPositions, List<int[]> results)
        {
            if (blockIndex >= blocks.Length)
            {
                // The array is shared across the recursion and overwritten, so each complete
                // placement is stored as a clone.
                results.Add((int[])currentPositions.Clone());
                return;
            }

            int blockLength = blocks[blockIndex].Length;
            int remainingBlocks = blocks.Length - blockIndex - 1;

            int minSpaceNeeded = 0;
            for (int i = blockIndex + 1; i < blocks.Length; i++)
            {
                minSpaceNeeded += blocks[i].Length;
            }

            if (remainingBlocks > 0)
            {
                minSpaceNeeded += remainingBlocks;
            }

            // Later blocks each need their length plus one gap; e.g. blocks 2,1 in length 6 give
            // maxPos 6-2-2 = 2 for the first block, six placements in all.
            int maxPos = lineLength - blockLength - minSpaceNeeded;

            for (int pos = currentPosition; pos <= maxPos; pos++)
            {
                currentPositions[blockIndex] = pos;

                // The next block must start after this one plus one empty cell.
                GeneratePositionsRecursive(blocks, lineLength, blockIndex + 1,
                    pos + blockLength + 1, currentPositions, results);
            }
        }
    }
}
