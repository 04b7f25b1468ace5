/*
 * Tweens a Transform's world-space euler angles, read and written through eulerAngles;
 * Vector3Tween supplies the target, end value and duration.
 */
using Peltalix.Tools.Tween.TweenRealisation.BaseTweens;
using UnityEngine;

namespace Peltalix.Tools.Tween.TweenRealisation
{
    /// <summary>
    /// Animates world-space euler angles.
    /// </summary>
    public class RotationTween : Vector3Tween
    {
        public RotationTween(Transform target, Vector3 endValue, float duration) : base(target, endValue, duration) { }

        protected override Vector3 GetValue() => _target.eulerAngles;
        protected override void SetValue(Vector3 value) => _target.eulerAngles = value;
    }
}
