/*
 * Base for tweens of one float: subclasses read and write the value, and Run interpolates from
 * _startValue to _endValue, then snaps to the end. Subclass constructors must call
 * InitializeStartValue after their target is set, because GetValue reads the target.
 */
using System.Collections;
using Peltalix.Tools.Tween.Data;
using UnityEngine;

namespace Peltalix.Tools.Tween.TweenRealisation.BaseTweens
{
    public abstract class FloatTween : Tween
    {
        protected float _startValue;
        protected float _endValue;

        protected abstract float GetValue();
        protected abstract void SetValue(float value);

        protected FloatTween(float endValue, float duration) : base(duration)
        {
            _endValue = endValue;
        }

        protected void InitializeStartValue()
        {
            _startValue = GetValue();
        }

        protected override IEnumerator Run()
        {
            while (Time.time - StartTime < Duration)
            {
                var t = (Time.time - StartTime) / Duration;

                var easedT = 0f;

                // Ping-pong uses elapsed seconds with a length of 1 rather than t, so the value
                // sweeps start→end→start every two seconds regardless of Duration. For example,
                // 1.3 s gives 0.7.
                if (EaseType == Easy.EasePingPong)
                {
                    easedT = EasyLogic.ApplyEase(EaseType, Time.time - StartTime, 1);
                }
                else
                {
                    easedT = EasyLogic.ApplyEase(EaseType, t);
                }

                SetValue(Mathf.Lerp(_startValue, _endValue, easedT));
                _onUpdate?.Invoke();
                yield return null;
            }

            SetValue(_endValue);
            _onComplete?.Invoke();
        }
    }
}
