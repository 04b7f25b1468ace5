/*
 * Tweens a plain float stored in the tween itself and reports each frame's value through an
 * optional callback set with OnUpdate, which returns the tween for chaining. Run steps once per
 * frame until Duration has passed since StartTime, then sets the exact end value and fires
 * completion.
 */
using System;
using System.Collections;
using Peltalix.Tools.Tween.Data;
using Peltalix.Tools.Tween.TweenRealisation.BaseTweens;

namespace Peltalix.Tools.Tween.TweenRealisation
{
    using UnityEngine;
    
    public class FloatToTween : FloatTween
    {
        private float _currentValue;
        private Action<float> _valueUpdateCallback; 
    
        public FloatToTween(float endValue, float duration) : base(endValue, duration) { }

        public FloatToTween(float startValue, float endValue, float duration) 
            : base(endValue, duration)
        {
            _currentValue = startValue;
            _startValue = startValue;
        }
    
        protected override float GetValue() => _currentValue;
        protected override void SetValue(float value) => _currentValue = value;
        
        public FloatToTween OnUpdate(Action<float> onUpdate)
        {
            _valueUpdateCallback = onUpdate;
            return this;
        }

        protected override IEnumerator Run()
        {
            // A zero start value counts as unset. With a start of 0 and a current value of 5, the
            // tween runs from 5.
            if (_startValue == 0 && GetValue() != 0) 
                _startValue = GetValue();

            while (Time.time - StartTime < Duration)
            {
                float t = (Time.time - StartTime) / Duration;
                // EasePingPong receives the elapsed seconds and 1 instead of the 0-to-1 fraction
                // t. For StartTime 2, Duration 4 and time 3, t is 0.25.
                float easedT = EaseType switch
                {
                    Easy.EasePingPong => EasyLogic.ApplyEase(EaseType, Time.time - StartTime, 1),
                    _ => EasyLogic.ApplyEase(EaseType, t),
                };
                float currentValue = Mathf.Lerp(_startValue, _endValue, easedT);
                SetValue(currentValue);
                _valueUpdateCallback?.Invoke(currentValue);
                yield return null;
            }
        
            // The loop can exit before t reaches 1, so the exact end value is set and reported
            // here before completion fires.
            SetValue(_endValue);
            _valueUpdateCallback?.Invoke(_endValue);
            _onComplete?.Invoke();
        }
    }
}
