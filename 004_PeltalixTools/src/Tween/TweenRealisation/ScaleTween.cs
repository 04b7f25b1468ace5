/*
 * Tweens a Transform's localScale, so the scale stays relative to its parent; Vector3Tween holds
 * the target and timing.
 */
using Peltalix.Tools.Tween.TweenRealisation.BaseTweens;
using UnityEngine;

namespace Peltalix.Tools.Tween.TweenRealisation
{
    public class ScaleTween : Vector3Tween
    {
        public ScaleTween(Transform target, Vector3 endValue, float duration) : base(target, endValue, duration) { }

        protected override Vector3 GetValue() => _target.localScale;
        protected override void SetValue(Vector3 value) => _target.localScale = value;
    }
}
