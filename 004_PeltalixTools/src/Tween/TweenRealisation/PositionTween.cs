/*
 * Points the base tween's reads and writes at world-space position, so the Transform moves in
 * world space rather than relative to its parent.
 */
using Peltalix.Tools.Tween.TweenRealisation.BaseTweens;
using UnityEngine;

namespace Peltalix.Tools.Tween.TweenRealisation
{
    public class PositionTween : Vector3Tween
    {
        public PositionTween(Transform target, Vector3 endValue, float duration) : base(target, endValue, duration) { }

        protected override Vector3 GetValue() => _target.position;
        protected override void SetValue(Vector3 value) => _target.position = value;
    }
}
