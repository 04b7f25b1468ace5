using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.Extensions
{
    /// <summary>
    /// Color helpers that work in HSV, where hue wraps around within 0 to 1.
    /// </summary>
    public static class ColorUtilities
    {
        /// <summary>
        /// Returns a contrasting color based on the input color.
        /// </summary>
        /// <param name="inputColor">The original color to build contrast from.</param>
        /// <param name="method">The hue shift to apply: 0 = half circle, 1 = 0.33 of the circle, 2 = 0.42 of the circle.</param>
        /// <param name="preserveBrightness">Whether to preserve the brightness of the original color.</param>
        /// <returns>A new color that contrasts with the input color.</returns>
        public static Color GetContrastingColor(this Color inputColor, int method = 0, bool preserveBrightness = true)
        {
            // Convert the input color to HSV (Hue, Saturation, Value).
            Color.RGBToHSV(inputColor, out float hue, out float saturation, out float value);

            // Shift the hue by an amount depending on the method.
            float newHue = hue;
            // Any other method value leaves the hue unchanged.
            switch (method)
            {
                case 0:
                    // Modulo keeps the hue in range, for example 0.8 plus 0.5 gives 0.3.
                    newHue = (hue + 0.5f) % 1.0f; // Halfway around the hue circle
                    break;
                case 1:
                    newHue = (hue + 0.33f) % 1.0f; // Smaller shift around the hue circle
                    break;
                case 2:
                    newHue = (hue + 0.42f) % 1.0f;
                    break;
            }

            // Boost low saturation slightly to make the color pop
            float newSaturation = saturation;
            // Only saturation below 0.4 is raised, by 0.2, for example 0.1 becomes 0.3.
            if (saturation < 0.4f)
            {
                newSaturation = Mathf.Min(saturation + 0.2f, 1f); // Boost saturation slightly
            }

            // Unless brightness is preserved, shift the value (V) in HSV
            float newValue = value;
            if (!preserveBrightness)
            {
                // Instead of preserving the brightness, shift it to a more contrasting value
                newValue = value > 0.5f ? value - 0.3f : value + 0.3f;
                // Clamp01 is a safeguard here; after a 0.3 shift in either direction the value
                // already stays within 0 to 1.
                newValue = Mathf.Clamp01(newValue); // Ensure it stays within the valid range
            }

            // Convert back to RGB
            return Color.HSVToRGB(newHue, newSaturation, newValue);
        }

        public static Color GetReadableContrastColor(this Color backgroundColor)
        {
            // The weights 0.299, 0.587 and 0.114 add up to 1, so brightness runs from 0 to 1;
            // white gives 1 and yields black text.
            float brightness = backgroundColor.r * 0.299f + backgroundColor.g * 0.587f + backgroundColor.b * 0.114f;
            return (brightness > 0.5f) ? Color.black : Color.white;
        }

        // Generates a color palette from a base color
        public static Color[] CreateColorPalette(Color baseColor, int paletteSize = 5)
        {
            // A paletteSize of 0 throws on palette[0]; a negative size throws when the array is
            // created.
            Color[] palette = new Color[paletteSize];
            palette[0] = baseColor; // Base color

            for (int i = 1; i < paletteSize; i++)
            {
                // Cycle through the three hue shift methods
                int method = (i - 1) % 3;
                // Alternate preserving brightness
                bool preserveBrightness = (i % 2 == 0);
                // For i from 1 to 4 this uses methods 0, 1, 2, 0, with brightness preserved only
                // for even i.
                palette[i] = baseColor.GetContrastingColor(method, preserveBrightness);
            }

            return palette;
        }

        public static Color GetVibrantContrastColor(this Color backgroundColor)
        {
            // Convert to HSV
            Color.RGBToHSV(backgroundColor, out float hue, out float saturation, out float value);

            // Apply a contrasting hue shift
            float newHue = (hue + 0.5f) % 1.0f;

            // Boost saturation and adjust brightness for emphasis
            float newSaturation = Mathf.Clamp01(0.8f); // High saturation for vibrancy
            // Dark backgrounds get a bright value of 0.9 and light ones a dark value of 0.3.
            float newValue = (value < 0.5f) ? 0.9f : 0.3f; // Darker contrast, brighter highlight

            return Color.HSVToRGB(newHue, newSaturation, newValue);
        }
    }
}
