/*
 * Builds NonogramData either as a fully filled grid or from a preview image, and derives line
 * hints for any grid. Cells are indexed [x, y]: 0 marks an empty cell, and k > 0 marks the palette
 * colour at index k − 1. The image path first resizes the sprite texture to the grid size. It then
 * either thresholds brightness into one colour, or quantizes colours, counts them, builds a
 * reduced palette and maps each pixel to the nearest entry. Both paths end in GenerateHints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peltalix.Nonogram.CodeBase.CreateNonogram.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using UnityEngine;
using Constants = Peltalix.Nonogram.CodeBase.NonogramLogic.Data.Constants;

namespace Peltalix.Nonogram.CodeBase.CreateNonogram
{
    public class NonogramCreator
    {
        /// <summary>
        /// Sets every cell to 1, the default full-cell colour. Each x line then gives one hint of
        /// length Height and each y line one of length Width, so a 3 by 2 draft gives three hints
        /// of 2 and two hints of 3.
        /// </summary>
        public static NonogramData CreateEmptyNonogram(NonogramData reference, CustomNonogramDraftData customData)
        {
            List<Color> palette = new()
            {
                Constants.DefaultFullCellColor
            };
            int[,] grid = new int[customData.Width, customData.Height];

            for (var j = 0; j < customData.Width; j++)
            {
                for (var i = 0; i < customData.Height; i++)
                {
                    grid[j, i] = 1;
                }
            }

            NonogramData nonogramData = new NonogramData(grid, GenerateHints(grid, palette, true),
                GenerateHints(grid, palette, false),
                palette);
            // A non-empty reference Id is reused. Otherwise a fresh GUID string identifies the new
            // nonogram.
            if (reference != null && !string.IsNullOrEmpty(reference.Id))
            {
                nonogramData.Id = reference.Id;
            }
            else
            {
                nonogramData.Id = Guid.NewGuid().ToString();
            }

            nonogramData.Name = customData.Name;
            return nonogramData;
        }

        public static NonogramData CreateNonogramFromImage(NonogramData reference, CustomNonogramDraftData customData)
        {
            // Preview must be set, because its texture is read before any null check. The texture
            // is resized to exactly Width by Height pixels, one pixel per cell.
            Texture2D resized = ResizeTexture(customData.Preview.texture, customData.Width, customData.Height);
            NonogramData nonogramData = ParseImageToNonogramData(resized, customData);
            // The resized copy survives scene loads, so it is destroyed once read.
            UnityEngine.Object.Destroy(resized);
            // reference contributes its Id only when its Name is non-empty. Otherwise no Id is
            // assigned here.
            if (reference != null && !string.IsNullOrEmpty(reference.Name))
            {
                nonogramData.Name = reference.Name;
                nonogramData.Id = reference.Id;
            }

            // Name always ends up as the draft's name, whatever was copied from reference above.
            nonogramData.Name = customData.Name;
            if (customData.Preview != null)
            {
                nonogramData.Preview = customData.Preview;
            }

            return nonogramData;
        }

        /// <summary>
        /// Scales source to the target size on the GPU and reads the result back into a new,
        /// readable ARGB32 texture.
        /// </summary>
        private static Texture2D ResizeTexture(Texture2D source, int targetWidth, int targetHeight)
        {
            // Point filtering makes Blit take the nearest texels instead of blending neighbours,
            // which keeps hard colour edges for the quantizer. This changes the source texture's
            // own setting.
            source.filterMode = FilterMode.Point;

            RenderTexture temp = new RenderTexture(targetWidth, targetHeight, 32);
            Graphics.Blit(source, temp);
            // HideAndDontSave hides the texture and exempts it from saving and from automatic
            // unloading, so only an explicit Destroy frees it.
            Texture2D result =
                new Texture2D(targetWidth, targetHeight, TextureFormat.ARGB32, false)
                    { hideFlags = HideFlags.HideAndDontSave };
            // ReadPixels copies from the active RenderTexture, so temp must be made active first.
            // It is reset to null afterwards.
            RenderTexture.active = temp;
            result.ReadPixels(new Rect(0, 0, targetWidth, targetHeight), 0, 0);
            result.Apply();
            RenderTexture.active = null;
            temp.Release();
            UnityEngine.Object.Destroy(temp);

            return result;
        }

        private static NonogramData ParseImageToNonogramData(Texture2D image,
            CustomNonogramDraftData draftData)
        {
            // The grid is Width by Height and indexed [x, y], with y = 0 as the top row of the
            // image.
            int[,] grid = new int[draftData.Width, draftData.Height];
            List<Color> palette;
            if (!draftData.IsColor)
            {
                // Black-and-white output uses a single palette entry, so filled cells hold 1.
                palette = new List<Color> { Constants.DefaultFullCellColor };
                Color32[] pixels = image.GetPixels32();
                for (var y = 0; y < draftData.Height; y++)
                {
                    for (var x = 0; x < draftData.Width; x++)
                    {
                        // GetPixels32 orders rows bottom-up, so the row index is flipped. With
                        // Width 10 and Height 5, cell (2, 0) reads pixels[4 * 10 + 2] =
                        // pixels[42], which is in the top row.
                        Color32 pixel = pixels[(draftData.Height - 1 - y) * draftData.Width + x];

                        if (pixel.a < 128)
                        {
                            grid[x, y] = 0;
                        }
                        else
                        {
                            // Human eye sensitivity
                            float brightness = 0.2126f * pixel.r / 255f + 0.7152f * pixel.g / 255f +
                                               0.0722f * pixel.b / 255f;
                            // These are Rec. 709 luma weights. Pure red gives 0.2126, so with a
                            // threshold of 0.5 it is filled, while white at 1.0 stays empty.
                            grid[x, y] = brightness < draftData.BlackWhiteThreshold ? 1 : 0;
                        }
                    }
                }
            }
            else
            {
                Dictionary<Color, int> colorFrequency = CountColorFrequency(image, draftData);
                palette = GenerateOptimizedPalette(colorFrequency, draftData);

                // Maps each distinct quantized colour to its palette entry once, so pixels that
                // share a colour skip the nearest-colour search.
                Dictionary<Color, Color> colorMap = new Dictionary<Color, Color>();
                foreach (KeyValuePair<Color, int> pair in colorFrequency)
                {
                    Color color = pair.Key;
                    colorMap[color] = FindClosestColor(color, palette);
                }

                Color32[] pixels = image.GetPixels32();
                for (var y = 0; y < draftData.Height; y++)
                {
                    for (var x = 0; x < draftData.Width; x++)
                    {
                        Color32 pixel = pixels[(draftData.Height - 1 - y) * draftData.Width + x];

                        if (pixel.a < 128)
                        {
                            grid[x, y] = 0;
                            continue;
                        }

                        Color quantizedColor = QuantizeColor(new Color(pixel.r / 255f, pixel.g / 255f, pixel.b / 255f),
                            draftData.ColorSimilarityThreshold);

                        Color mappedColor;
                        mappedColor = colorMap.TryGetValue(quantizedColor, out Color mapped)
                            ? mapped
                            : FindClosestColor(quantizedColor, palette);

                        //+1 for empty color
                        grid[x, y] = palette.IndexOf(mappedColor) + 1;
                    }
                }
            }

            // The first list is built with isColumn true, giving one entry per x. The second is
            // built with false, giving one entry per y.
            List<SerializableLineDataArray> rowHints =
                GenerateHints(grid, palette, true);
            List<SerializableLineDataArray> columnHints =
                GenerateHints(grid, palette, false);

            return new NonogramData(grid, rowHints, columnHints, palette);
        }

        /// <summary>
        /// Run-length encodes each line into hints. Runs of 0 are skipped and never recorded.
        /// </summary>
        public static List<SerializableLineDataArray> GenerateHints(int[,] grid,
            List<Color> palette, bool isColumn)
        {
            List<SerializableLineDataArray> allHints = new();

            // With isColumn true, it walks Width lines of Height cells each, along y. With false,
            // it walks Height lines of Width cells each, along x.
            int lineCount = isColumn ? grid.GetLength(0) : grid.GetLength(1);
            int length = isColumn ? grid.GetLength(1) : grid.GetLength(0);

            for (var i = 0; i < lineCount; i++)
            {
                List<ColorData> counts = new();
                int currentColor = 0;
                var count = 0;

                for (var j = 0; j < length; j++)
                {
                    var cellColor = isColumn ? grid[i, j] : grid[j, i];

                    // A colour change closes the current run, so adjacent runs of different
                    // colours are recorded with no gap between them. The line [1,1,0,2,2,2,1]
                    // gives the runs (1,2), (2,3) and (1,1).
                    if (cellColor != currentColor)
                    {
                        if (currentColor != 0 && count > 0)
                        {
                            counts.Add(new(currentColor, GetColorForIndex(palette, currentColor), count));
                        }

                        currentColor = cellColor;
                        count = 1;
                    }
                    else
                    {
                        count++;
                    }
                }

                // Flushes the run that reaches the end of the line. A line with no filled cell
                // still adds an empty hint array.
                if (currentColor != 0 && count > 0)
                {
                    counts.Add(new(currentColor, GetColorForIndex(palette, currentColor), count));
                }

                allHints.Add(new(counts.ToArray()));
            }

            return allHints;
        }

        /// <summary>
        /// Turns a cell value into its colour. A value of 0 gives clear, values 1 to Count give
        /// palette[value − 1], and a null palette or an out-of-range value gives magenta.
        /// </summary>
        private static Color GetColorForIndex(List<Color> palette, int index)
        {
            if (palette == null)
            {
                return Color.magenta;
            }

            if (index == 0)
            {
                return Color.clear;
            }

            if (index <= 0 || index > palette.Count)
            {
                return Color.magenta;
            }

            return palette[index - 1];
        }

        /// <summary>
        /// Counts opaque pixels per quantized colour. Transparent pixels are skipped, so an
        /// all-transparent image yields an empty dictionary.
        /// </summary>
        private static Dictionary<Color, int> CountColorFrequency(Texture2D image,
            CustomNonogramDraftData draftData)
        {
            Dictionary<Color, int> colorFrequency = new Dictionary<Color, int>();
            Color32[] pixels = image.GetPixels32();

            for (var y = 0; y < draftData.Height; y++)
            {
                for (var x = 0; x < draftData.Width; x++)
                {
                    Color32 pixel = pixels[(draftData.Height - 1 - y) * draftData.Width + x];

                    if (pixel.a < 128)
                    {
                        continue;
                    }

                    Color quantizedColor = QuantizeColor(new Color(pixel.r / 255f, pixel.g / 255f, pixel.b / 255f),
                        draftData.ColorSimilarityThreshold);

                    if (colorFrequency.ContainsKey(quantizedColor))
                    {
                        colorFrequency[quantizedColor]++;
                    }
                    else
                    {
                        colorFrequency[quantizedColor] = 1;
                    }
                }
            }

            return colorFrequency;
        }

        /// <summary>
        /// Snaps each channel to the nearest multiple of threshold and fixes alpha at 1. With a
        /// threshold of 0.1, red 0.34 becomes round(3.4) × 0.1 ≈ 0.3. The threshold divides every
        /// channel, so it must be non-zero.
        /// </summary>
        private static Color QuantizeColor(Color color, float threshold)
        {
            return new Color(
                Mathf.Round(color.r / threshold) * threshold,
                Mathf.Round(color.g / threshold) * threshold,
                Mathf.Round(color.b / threshold) * threshold,
                1f);
        }

        /// <summary>
        /// Keeps up to MaxColors of the most frequent colours that reach MinPixelPerColor. When
        /// none reach it, it takes the top MaxColors unfiltered instead. It then merges similar
        /// colours and averages each group, so the palette holds at most MaxColors entries.
        /// </summary>
        private static List<Color> GenerateOptimizedPalette(Dictionary<Color, int> colorFrequency,
            CustomNonogramDraftData draftData)
        {
            List<KeyValuePair<Color, int>> pairs = colorFrequency
                .Where(pair => pair.Value >= draftData.MinPixelPerColor)
                .OrderByDescending(pair => pair.Value)
                .Take(draftData.MaxColors)
                .ToList();

            // MaxColors must be at least 1 for an image with opaque pixels. Otherwise the palette
            // is empty and FindClosestColor throws.
            if (pairs.Count == 0)
            {
                //take the top colors
                pairs = colorFrequency
                    .OrderByDescending(pair => pair.Value)
                    .Take(draftData.MaxColors)
                    .ToList();
            }

            var uniqueColorClasses = pairs.Select(p => p.Key).ToList();
            List<List<Color>> colorGroups = GroupSimilarColors(uniqueColorClasses, draftData);
            List<Color> palette = new List<Color>();
            foreach (List<Color> group in colorGroups)
            {
                palette.Add(AverageColors(group));
            }

            return palette;
        }

        /// <summary>
        /// Groups colours greedily: each colour joins the first group whose first colour is
        /// similar, or else starts a new group. The input arrives sorted by frequency, so each
        /// group is anchored on its most frequent member.
        /// </summary>
        private static List<List<Color>> GroupSimilarColors(List<Color> colors, CustomNonogramDraftData draftData)
        {
            List<List<Color>> groups = new List<List<Color>>();
            foreach (Color color in colors)
            {
                var addedToGroup = false;

                foreach (List<Color> group in groups)
                {
                    if (ColorsAreSimilar(color, group[0], draftData))
                    {
                        group.Add(color);
                        addedToGroup = true;
                        break;
                    }
                }

                if (!addedToGroup)
                {
                    groups.Add(new List<Color> { color });
                }
            }

            return groups;
        }

        private static bool ColorsAreSimilar(Color a, Color b, CustomNonogramDraftData draftData)
        {
            // Comparing the squared distance with the squared threshold is the same as testing RGB
            // distance < threshold, without taking a square root.
            return ColorDistance(a, b) < draftData.ColorSimilarityThreshold * draftData.ColorSimilarityThreshold;
        }

        private static float ColorDistance(Color a, Color b)
        {
            return Mathf.Pow(a.r - b.r, 2) + Mathf.Pow(a.g - b.g, 2) + Mathf.Pow(a.b - b.b, 2);
        }

        /// <summary>
        /// Takes the channel-wise mean with opaque alpha. Every group starts with one colour, so
        /// Count is never zero here.
        /// </summary>
        private static Color AverageColors(List<Color> colors)
        {
            Vector3 avg = Vector3.zero;
            foreach (Color color in colors)
            {
                avg += new Vector3(color.r, color.g, color.b);
            }

            avg /= colors.Count;
            return new Color(avg.x, avg.y, avg.z, 1f);
        }

        /// <summary>
        /// Searches the palette linearly for the nearest colour. The palette must be non-empty, and
        /// on a tie the earlier entry wins because the comparison is strict.
        /// </summary>
        private static Color FindClosestColor(Color target, List<Color> palette)
        {
            Color closest = palette[0];
            float minDistance = ColorDistance(target, closest);
            foreach (Color color in palette)
            {
                float distance = ColorDistance(target, color);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    closest = color;
                }
            }

            return closest;
        }
    }
}
