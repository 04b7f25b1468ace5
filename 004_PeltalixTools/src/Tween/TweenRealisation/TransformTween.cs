/*
 * Animates any chosen mix of world position, local position, world rotation and local scale of one
 * Transform over a shared duration and ease. The constructor captures every start value. Each To…
 * call only fills a nullable end value, and Run writes just the parts that have one. ToTransform
 * starts the tween before those calls can be chained, so the first frame writes nothing and the
 * chosen parts move from the next frame on.
 */
using System.Collections;
using UnityEngine;

namespace Peltalix.Tools.Tween.TweenRealisation
{
    public class TransformTween : Tween
    {
        private Transform _target;

        private Vector3 _startPosition;
        private Vector3 _startLocalPosition;
        private Vector3? _endPosition;
        private Vector3? _endLocalPosition;

        private Quaternion _startRotation;
        private Quaternion? _endRotation;

        private Vector3 _startScale;
        private Vector3? _endScale;

        public TransformTween(Transform target, float duration) : base(duration)
        {
            _target = target;
            // Rotation is captured in world space and scale in local space, matching what Run
            // later writes.
            _startPosition = target.position;
            _startLocalPosition = target.localPosition;
            _startRotation = target.rotation;
            _startScale = target.localScale;
        }

        public TransformTween ToPosition(Vector3 endPosition)
        {
            _endPosition = endPosition;
            return this;
        }

        public TransformTween ToLocalPosition(Vector3 endPosition)
        {
            _endLocalPosition = endPosition;
            return this;
        }

        public TransformTween ToRotate(Quaternion endRotation)
        {
            _endRotation = endRotation;
            return this;
        }

        /// <summary>
        /// Euler angles are in degrees, as Quaternion.Euler expects.
        /// </summary>
        public TransformTween ToRotate(Vector3 eulerAngles)
        {
            return ToRotate(Quaternion.Euler(eulerAngles));
        }

        public TransformTween ToScale(Vector3 endScale)
        {
            _endScale = endScale;
            return this;
        }

        protected override IEnumerator Run()
        {
            while (Time.time - StartTime < Duration)
            {
                float t = (Time.time - StartTime) / Duration;
                float easedT = EasyLogic.ApplyEase(EaseType, t);

                // Vector3.Lerp and Quaternion.Lerp clamp easedT to 0..1, so curves that overshoot
                // stop at the endpoints. A destroyed target is skipped without ending the loop.
                if (_endPosition.HasValue && _target != null)
                    _target.position = Vector3.Lerp(_startPosition, _endPosition.Value, easedT);

                // Written after the world position, so when both are set the local target wins
                // each frame.
                if (_endLocalPosition.HasValue && _target != null)
                    _target.localPosition = Vector3.Lerp(_startLocalPosition, _endLocalPosition.Value, easedT);

                // Quaternion.Lerp blends and normalises rather than turning at a constant angular
                // speed.
                if (_endRotation.HasValue && _target != null)
                    _target.rotation = Quaternion.Lerp(_startRotation, _endRotation.Value, easedT);

                if (_endScale.HasValue && _target != null)
                    _target.localScale = Vector3.Lerp(_startScale, _endScale.Value, easedT);

                _onUpdate?.Invoke();
                yield return null;
            }
            // Final snap so every part that was set ends exactly on its target; a destroyed target
            // is skipped, as in the loop, so OnComplete is still raised.
            if (_endPosition.HasValue && _target != null) _target.position = _endPosition.Value;
            if (_endLocalPosition.HasValue && _target != null) _target.localPosition = _endLocalPosition.Value;
            if (_endRotation.HasValue && _target != null) _target.rotation = _endRotation.Value;
            if (_endScale.HasValue && _target != null) _target.localScale = _endScale.Value;
            _onComplete?.Invoke();
        }
    }
}
