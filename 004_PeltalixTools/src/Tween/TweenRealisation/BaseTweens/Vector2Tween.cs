/*
 * Base for tweens that drive one Vector2 value of a RectTransform. Subclasses supply how the value
 * is read and written. Run interpolates each frame from the value read at construction to the end
 * value, and can cycle back and forth without end.
 */
using System.Collections;
using UnityEngine;
using Peltalix.Tools.Tween.Data;

namespace Peltalix.Tools.Tween.TweenRealisation.BaseTweens
{
    public abstract class Vector2Tween : Tween
    {
        protected RectTransform _target;
        protected Vector2 _startValue;
        protected Vector2 _endValue;
        protected bool _cycle;

        protected abstract Vector2 GetValue();
        protected abstract void SetValue(Vector2 value);

        protected Vector2Tween(RectTransform target, Vector2 endValue, float duration) : base(duration)
        {
            _target = target;
            // _target is assigned first so that GetValue overrides can use it. The start is the
            // value at construction, not at playback.
            _startValue = GetValue();
            _endValue = endValue;
        }

        public Vector2Tween SetCycle(bool cycle = true)
        {
            _cycle = cycle;

            return this;
        }

        protected override IEnumerator Run()
        {
            // _cycle keeps the loop alive past Duration. Without it, the loop ends once Duration
            // seconds have passed since StartTime.
            while (Time.time - StartTime < Duration || _cycle)
            {
                float t = (Time.time - StartTime) / Duration;
                // EasePingPong receives the raw elapsed seconds and 1 instead of the normalized t.
                float easedT = EaseType != Easy.EasePingPong? 
                    EasyLogic.ApplyEase(EaseType, t):
                    EasyLogic.ApplyEase(EaseType, Time.time - StartTime, 1);

                SetValue(Vector2.Lerp(_startValue, _endValue, easedT));

                _onUpdate?.Invoke();

                // Example: with Duration 2, a frame at 2.01 s first applies t = 1.005, then resets
                // StartTime and swaps the ends, so the next frames head back to the old start.
                if (Time.time - StartTime > Duration && _cycle)
                {
                    StartTime = Time.time;

                    (_startValue, _endValue) = (_endValue, _startValue);
                }

                yield return null;
            }

            // The value snaps to the exact end, because the last loop frame runs before t reaches
            // 1.
            SetValue(_endValue);
            _onComplete?.Invoke();
        }
    }
}
