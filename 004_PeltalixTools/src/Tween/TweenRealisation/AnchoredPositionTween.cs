/*
 * Tweens a RectTransform's anchoredPosition by giving the base Vector2 tween read and write access
 * to that property.
 */
using Peltalix.Tools.Tween.TweenRealisation.BaseTweens;
using UnityEngine;

namespace Peltalix.Tools.Tween.TweenRealisation
{
    public class AnchoredPositionTween : Vector2Tween
    {
        public AnchoredPositionTween(RectTransform target, Vector2 endValue, float duration) : base(target, endValue, duration) { }

        /// <summary>
        /// A destroyed or missing target reads as zero and ignores writes, so the tween keeps
        /// running without throwing.
        /// </summary>
        protected override Vector2 GetValue() => _target != null ? _target.anchoredPosition : Vector2.zero;

        protected override void SetValue(Vector2 value)
        {
            if (_target != null)
                _target.anchoredPosition = value;
        }
    }
}
