/*
 * Mirrors the palette's selected color on an image. It subscribes to color changes in Start,
 * applies the current selection once right away, and unsubscribes in OnDestroy.
 */
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.BottomPanel.DrawStateSwitch
{
    public class ColorSwitchObject : MonoBehaviour
    {
        [Inject] private IPalette _palette;
        [SerializeField] private Image _colorImage;
        [SerializeField] private Image _emptyColorImage;
        
        private void Start()
        {
            _palette.OnChangeColor += OnChangeColor;
            OnChangeColor(_palette.SelectedColor);
        }
        
        private void OnDestroy()
        {
            _palette.OnChangeColor -= OnChangeColor;
        }
        
        /// <summary>
        /// A null color means nothing is selected. In that case the color image turns transparent
        /// and the separate empty-color image is shown; any real color hides that image again.
        /// </summary>
        private void OnChangeColor(Color? color)
        {
            if(color.HasValue)
            {
                _colorImage.color = color.Value;
            }
            else
            {
                _colorImage.color =  Constants.TransparentColor;
            }
            _emptyColorImage.gameObject.SetActive(!color.HasValue);
        }
    }
}
