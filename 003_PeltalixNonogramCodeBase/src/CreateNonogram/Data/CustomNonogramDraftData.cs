/*
 * Value type holding the settings for building a custom nonogram: a name, an optional preview
 * sprite, the grid size and the image-conversion parameters. NonogramCreator reads it to size the
 * grid and to choose between the black-and-white path and the colour path. It also uses these
 * values to tune quantization and palette selection.
 */
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.CreateNonogram.Data
{
    public struct CustomNonogramDraftData
    {
        public string Name;
        public Sprite Preview;

        public int Width;
        public int Height;

        /// <summary>
        /// True selects the palette path. False gives a single-colour grid split by
        /// BlackWhiteThreshold.
        /// </summary>
        public bool IsColor;
        public int MaxColors;
        
        /// <summary>
        /// Used both as the per-channel quantization step and as the RGB distance under which
        /// colours are grouped together.
        /// </summary>
        public float ColorSimilarityThreshold;
        /// <summary>
        /// Colours found on fewer pixels than this are dropped, unless no colour reaches the count.
        /// </summary>
        public int MinPixelPerColor;
        /// <summary>
        /// Luma cutoff in 0..1: an opaque pixel darker than this becomes a filled cell.
        /// </summary>
        public float BlackWhiteThreshold;

        public CustomNonogramDraftData(string name, int width, int height, bool isColor, int maxColors,
            float colorSimilarityThreshold, int minPixelPerColor, float blackWhiteThreshold)
        {
            Name = name;
            // Preview stays null here. CreateNonogramFromImage reads Preview.texture, so it needs
            // the other overload or a later assignment.
            Preview = null;
            Width = width;
            Height = height;
            IsColor = isColor;
            MaxColors = maxColors;
            ColorSimilarityThreshold = colorSimilarityThreshold;
            MinPixelPerColor = minPixelPerColor;
            BlackWhiteThreshold = blackWhiteThreshold;
        }

        public CustomNonogramDraftData(string name, Sprite preview, int width, int height, bool isColor,
            int maxColors,
            float colorSimilarityThreshold, int minPixelPerColor, float blackWhiteThreshold)
        {
            Name = name;
            Preview = preview;
            Width = width;
            Height = height;
            IsColor = isColor;
            MaxColors = maxColors;
            ColorSimilarityThreshold = colorSimilarityThreshold;
            MinPixelPerColor = minPixelPerColor;
            BlackWhiteThreshold = blackWhiteThreshold;
        }

        /// <summary>
        /// Copies field by field. Preview still refers to the same Sprite object.
        /// </summary>
        public CustomNonogramDraftData(CustomNonogramDraftData reference)
        {
            Name = reference.Name;
            Preview = reference.Preview;
            Width = reference.Width;
            Height = reference.Height;
            IsColor = reference.IsColor;
            MaxColors = reference.MaxColors;
            ColorSimilarityThreshold = reference.ColorSimilarityThreshold;
            MinPixelPerColor = reference.MinPixelPerColor;
            BlackWhiteThreshold = reference.BlackWhiteThreshold;
        }

        public override string ToString()
        {
            return "Name:" + Name + "\nPreview:" + Preview?.name + "\n" +
                   $"Width:{Width}\n" +
                   $"Height:{Height}\n" +
                   $"IsColor:{IsColor}\n" +
                   $"MaxColors:{MaxColors}\n" +
                   $"ColorSimilarityThreshold:{ColorSimilarityThreshold}\n" +
                   $"MinPixelPerColor:{MinPixelPerColor}\n" +
                   $"BlackWhiteThreshold:{BlackWhiteThreshold}";
        }
    }
}
