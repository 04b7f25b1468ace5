/*
 * Counts a TextMeshPro number from the value in its current text to an end value. Each frame it
 * writes the interpolated number through a format string, and after Duration it snaps to the end
 * value.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace Peltalix.Tools.Tween.TweenRealisation
{
    public class TMP_ToTextCounterTween : Tween
    {
        private TMP_Text _target;
        private float _startValue;
        private float _endValue;
        /// <summary>
        /// Rounds to a whole number, so 12.6 shows as 13. A custom format has to refer to index 0.
        /// </summary>
        private string _stringFormat = "{0:0}";

        public TMP_ToTextCounterTween(TMP_Text target, float endValue, float duration) : base(duration)
        {
            _target = target;

            // On failure TryParse sets _startValue to 0, so counting starts from zero after the
            // error is logged. Parsing follows the current culture.
            if (!float.TryParse(_target.text, out _startValue))
            {
                Debug.LogError("Need number in text field!");
            }

            _endValue = endValue;
        }

        public TMP_ToTextCounterTween SetStringFormat(string stringFormat)
        {
            _stringFormat = stringFormat;
            return this;
        }

        protected override IEnumerator Run()
        {
            while (Time.time - StartTime < Duration)
            {
                float t = (Time.time - StartTime) / Duration;
                float easedT = EasyLogic.ApplyEase(EaseType, t);
                float result = Mathf.Lerp(_startValue, _endValue, easedT);
                SetTextWithFormat(result);
                _onUpdate?.Invoke();
                yield return null;
            }
            SetTextWithFormat(_endValue);
            _onComplete?.Invoke();
        }

        private void SetTextWithFormat(float value)
        {
            _target.SetText(string.Format(_stringFormat, value), true);
        }
    }
}
