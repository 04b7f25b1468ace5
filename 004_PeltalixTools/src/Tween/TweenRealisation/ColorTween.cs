/*
 * Interpolates a color through a getter and setter supplied by the caller, reading the start color
 * once at construction. In cycle mode the loop never ends by itself: each time elapsed time passes
 * Duration, the clock restarts and the endpoints swap. The color therefore goes back and forth
 * until Stop, and OnComplete is raised only if Stop asks for it.
 */
using System;
using System.Collections;
using Peltalix.Tools.Tween;
using UnityEngine;

namespace Peltalix.Tools.Tween.TweenRealisation
{
    public class ColorTween : Tween
    {
        private Func<Color> _getValue;
        private Action<Color> _setValue;
        private Color _startValue;
        private Color _endValue;
        private bool _cycle = false;

        public ColorTween(Func<Color> getValue, Action<Color> setValue, Color endValue, float duration) : base(duration)
        {
            _getValue = getValue;
            _setValue = setValue;

            _startValue = getValue.Invoke();
            _endValue = endValue;
        }

        public ColorTween SetCycle(bool cycle = true)
        {
            _cycle = cycle;
            return this;
        }

        protected override IEnumerator Run()
        {
            while (_cycle || Time.time - StartTime < Duration)
            {
                float t = (Time.time - StartTime) / Duration;
                float easedT = EasyLogic.ApplyEase(EaseType, t);
                _setValue.Invoke(Color.Lerp(_startValue, _endValue, easedT));
                _onUpdate?.Invoke();
                yield return null;
                // Checked after the yield so the swap happens on the frame that overran, and the
                // next pass through the loop computes t = 0 in that same frame.
                if (Time.time - StartTime > Duration && _cycle)
                {
                    StartTime = Time.time;
                    (_startValue, _endValue) = (_endValue, _startValue);
                }
            }
            _setValue.Invoke(_endValue);
            _onComplete?.Invoke();
        }
    }
}
