/*
 * Sets up one hint tile: records its HintType, paints the background in the clue colour, and shows
 * the counter's sprite for the clue length. That sprite is tinted with a contrasting colour
 * derived from the background so the number stays readable.
 */
using Peltalix.Nonogram.CodeBase.Count;
using Peltalix.Nonogram.CodeBase.Extensions;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.CanvasGrid
{
    public class HintCanvas : GridObject
    {
        [SerializeField] private Image _amount;
        [SerializeField] private Image _background;
        public HintType HintType { get; private set; }

        public void Initialize(ColorData colorData, HintType hintType, ICount counter)
        {
            HintType = hintType;
            _background.color = colorData.Color;
            _amount.sprite = counter.GetSprite(colorData.Length);
            _amount.color = colorData.Color.GetVibrantContrastColor();
        }
    }
}
