/*
 * Base for tweens that drive one Vector3 value of a Transform. Subclasses decide what that value
 * is through GetValue and SetValue. Run lerps each frame from the construction-time value toward
 * the end value, and can reverse endlessly when cycling is on.
 */
using System.Collections;
using UnityEngine;
using Peltalix.Tools.Tween.Data;

namespace Peltalix.Tools.Tween.TweenRealisation.BaseTweens
{
    public abstract class Vector3Tween : Tween
    {
        protected Transform _target;
        protected Vector3 _startValue;
        protected Vector3 _endValue;
        protected bool _cycle;

        protected abstract Vector3 GetValue();
        protected abstract void SetValue(Vector3 value);

        protected Vector3Tween(Transform target, Vector3 endValue, float duration) : base(duration)
        {
            _target = target;
            // _target is set before GetValue so that overrides can read it. The captured start is
            // the value when the tween is built.
            _startValue = GetValue();
            _endValue = endValue;
        }

        public Vector3Tween SetCycle(bool cycle = true)
        {
            _cycle = cycle;

            return this;
        }

        protected override IEnumerator Run()
        {
            // Without _cycle, the loop stops once Duration seconds have passed since StartTime.
            // With it, the loop never exits by itself.
            while (Time.time - StartTime < Duration || _cycle)
            {
                float t = (Time.time - StartTime) / Duration;
                // Easings other than EasePingPong receive normalized t. EasePingPong receives the
                // elapsed seconds and 1.
                float easedT = EaseType != Easy.EasePingPong ?
                    EasyLogic.ApplyEase(EaseType, t) :
                    EasyLogic.ApplyEase(EaseType, Time.time - StartTime, 1);

                SetValue(Vector3.Lerp(_startValue, _endValue, easedT));

                _onUpdate?.Invoke();

                // When a cycle is finished, the timer restarts and the ends swap. For example, a
                // move from A to B over 1 s then runs from B to A over the next second.
                if (Time.time - StartTime > Duration && _cycle)
                {
                    StartTime = Time.time;

                    (_startValue, _endValue) = (_endValue, _startValue);
                }

                yield return null;
            }

            // The last loop frame lands short of t = 1, so the end value is written once more
            // before the completion callback runs.
            SetValue(_endValue);
            _onComplete?.Invoke();
        }
    }
}
