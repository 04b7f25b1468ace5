using Peltalix.Tools.Tween.TweenRealisation.BaseTweens;
using UnityEngine;

namespace Peltalix.Tools.Tween.TweenRealisation
{
    /// <summary>
    /// Animates a square size: sizeDelta is set to (v, v); the start is read from sizeDelta.x.
    /// </summary>
    public class ImageSizeTween : FloatTween
    {
        private RectTransform _target;

        public ImageSizeTween(RectTransform target, float endValue, float duration) : base(endValue, duration)
        {
            _target = target;
            InitializeStartValue();
        }

        protected override float GetValue() => _target.sizeDelta.x;
        protected override void SetValue(float value) => _target.sizeDelta = new Vector2(value, value);
    }
}
