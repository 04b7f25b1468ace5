/*
 * Holds a preview texture with its width and height; the parameterless constructor leaves every
 * member at its default, so the texture starts null.
 */
using System;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Preview
{
    [Serializable]
    public class PreviewData
    {
        public Texture2D Texture { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public PreviewData()
        {
        }

        public PreviewData(Texture2D texture, int width, int height)
        {
            Texture = texture;
            Width = width;
            Height = height;
        }
    }
}
