/*
 * Animates an Image's fillAmount through FloatTween. InitializeStartValue runs after _image is
 * assigned, because it reads the current fill as the start value.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltalix.Tools.Tween.TweenRealisation.BaseTweens;

namespace Peltalix.Tools.Tween.TweenRealisation
{
    public class ImageFillTween : FloatTween
    {
        private Image _image;

        public ImageFillTween(Image target, float endValue, float duration) : base(endValue, duration)
        {
            _image = target;
            InitializeStartValue();
        }

        protected override float GetValue()
        {
            return _image.fillAmount;
        }

        protected override void SetValue(float value)
        {
            _image.fillAmount = value;
        }
    }
}
