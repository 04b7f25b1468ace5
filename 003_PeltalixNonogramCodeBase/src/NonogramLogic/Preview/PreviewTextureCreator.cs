/*
 * Turns a two-dimensional color grid into a square, pixel-exact Unity texture wrapped in
 * PreviewData, with a built-in 16 by 16 matrix as a stock image. GeneratePreview first centers the
 * grid inside a square matrix padded with a fallback transparent color. It then flattens that
 * matrix into the bottom-up pixel order SetPixels expects, uploads it and wraps it with its side
 * length. GetQuestionMarkTexture sends the static matrix through the same path once and keeps the
 * result in a static field, so later calls share one texture object.
 */
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using UnityEngine;
using System;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Preview
{
    public static class PreviewTextureCreator
    {
        /// <summary>
        /// Null until the first GetQuestionMarkTexture call; after that it holds the one
        /// PreviewData handed to every caller, so any change made to its texture is seen by all of
        /// them.
        /// </summary>
        private static PreviewData _questionMarkPreviewData;
        
        /// <summary>
        /// Passes no transparentColor, so padding and zero-alpha cells of the stock matrix fall
        /// back to Constants.TransparentColor.
        /// </summary>
        public static PreviewData GetQuestionMarkTexture()
        {
            // Builds the texture from the built-in matrix once and keeps it for later calls.
            return _questionMarkPreviewData ??= GeneratePreview(_questionMarksMatrix);
        }

        /// <summary>
        /// Returns a square texture whose side is the larger of the grid's two lengths. Cells
        /// outside the centered grid, and any cell with zero alpha, take transparentColor, or
        /// Constants.TransparentColor when none is passed. A null grid throws at the first
        /// GetLength call.
        /// </summary>
        public static PreviewData GeneratePreview(Color[,] colors, Color? transparentColor = null)
        {
            // GetLength(0) is the first index and GetLength(1) the second; the flattening step
            // below draws the first index along the texture's x axis.
            var rows = colors.GetLength(0);
            var columns = colors.GetLength(1);
            var squareSize = Math.Max(rows, columns);
            var squareMatrix = new Color[squareSize, squareSize];
            // Offsets of the source inside the square along the first and second index; at most
            // one becomes non-zero, because only the shorter dimension is padded.
            var rowBorder = 0;
            var columnBorder = 0;

            if (rows < columns)
            {
                // Integer division puts any odd leftover after the image: a 4 by 7 grid gives a
                // side of 7 and rowBorder (7 - 4) / 2 = 1, so first-index cells 1 to 4 hold the
                // source, and cells 0, 5 and 6 are padding.
                rowBorder = (squareSize - rows) / 2;
            }
            else if (columns < rows)
            {
                columnBorder = (squareSize - columns) / 2;
            }
            
            // The variable named column walks the first index and row the second, matching how
            // rowBorder and columnBorder were computed above.
            for (var row = 0; row < squareSize; row++)
            {
                for (var column = 0; column < squareSize; column++)
                {
                    // A cell inside both bounds copies the source cell shifted back by the
                    // borders; with rowBorder 1, square cell [3, r] reads source [2, r]. Every
                    // other cell becomes padding.
                    if (column >= rowBorder && column < rowBorder + rows &&
                        row >= columnBorder && row < columnBorder + columns)
                    {
                        squareMatrix[column, row] = colors[column - rowBorder, row - columnBorder];
                    }
                    else
                    {
                        squareMatrix[column, row] = transparentColor ?? Constants.TransparentColor;
                    }
                }
            }

            // Point filtering keeps each grid cell a hard-edged square when the small texture is
            // drawn enlarged. Clamp stops edge pixels from blending with the opposite edge, and
            // false skips mipmaps.
            var preview = new Texture2D(squareSize, squareSize, TextureFormat.RGBA32, false)
            {
                filterMode = FilterMode.Point,
                wrapMode = TextureWrapMode.Clamp
            };
            
            var flattenedColorArray = new Color[squareSize * squareSize];
            for (var row = 0; row < squareSize; row++)
            {
                for (var column = 0; column < squareSize; column++)
                {
                    var color = squareMatrix[column, row];
                    // Zero-alpha cells from the source get the same fallback as the padding, so
                    // all fully transparent pixels in the output share one color value.
                    if (color.a == 0)
                    {
                        color = transparentColor ?? Constants.TransparentColor;
                    }

                    // SetPixels fills rows from the bottom of the texture upward, so the second
                    // index is flipped. With a side of 5, row 0 and column 2 give (5 - 1 - 0) * 5
                    // + 2 = 22, the top texture row at x 2. The first index thus runs left to
                    // right and second index 0 is the top edge.
                    var index = (squareSize - 1 - row) * squareSize + column;
                    flattenedColorArray[index] = color;
                }
            }

            // SetPixels changes only the CPU-side copy; Apply uploads it so the pixels show when
            // the texture is rendered.
            preview.SetPixels(flattenedColorArray);
            preview.Apply();
            
            // Width and height passed on are both the padded side, not the source grid's own
            // lengths.
            return new PreviewData(preview, squareSize, squareSize);
        }
        
        /// <summary>
        /// A 16 by 16 grid set up along with the class, before any method here runs. Its two
        /// lengths are equal, so GeneratePreview adds no padding, and only cells with zero alpha,
        /// if any, are recolored.
        /// </summary>
        private static readonly Color[,] _questionMarksMatrix =
        {
            { Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor },
            { Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor },
            { Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor },
            { Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor },
            { Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor },
            { Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor },
            { Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor },
            { Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor },
            { Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor },
            { Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor },
            { Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor },
            { Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor },
            { Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor },
            { Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor },
            { Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.DefaultFullCellColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor },
            { Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor, Constants.MenuTransparentColor }
        };
    }
}
