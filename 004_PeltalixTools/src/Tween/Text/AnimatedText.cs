/*
 * Runs a pooled floating label. A caller takes it with StartUse, then sets start values, which go
 * straight onto the TMP text, and end values, which are only stored. Play turns the stored ends
 * into a transform tween and an optional color tween. Both tweens report to one private completion
 * handler, which runs the caller's callback, hides the object and marks it Free for reuse. Stop
 * ends a use early.
 */
using System;
using TMPro;
using UnityEngine;
using Peltalix.Tools.Tween.Data;
using Peltalix.Tools.Tween.Text.Data;

namespace Peltalix.Tools.Tween.Text
{
    public class AnimatedText : MonoBehaviour
    {
        [SerializeField] private TMP_Text _text;

        /// <summary>
        /// True once a use has ended through completion or Stop. The spawner hands out only free
        /// instances, and Play refuses to start on one.
        /// </summary>
        public bool Free { get; private set; }

        /// <summary>
        /// Null means not set. Play needs the duration and at least one of end position and end
        /// scale, while end color is optional.
        /// </summary>
        private float? _duration;
        private Vector3? _endPosition;
        private Vector3? _endLocalScale;
        private Color? _endColor;
        private Action _onComplete;

        private Easy _easy = Easy.Linear;

        /// <summary>
        /// Kept so that Stop can halt the running tweens. Both are cleared when a use completes.
        /// </summary>
        private Tween _transformTween;
        private Tween _colorTween;

        public void ApplySettings(AnimatedTextSettings settings)
        {
            _text.font = settings.Font;
            _text.fontSize = settings.Size;
        }

        public void StartUse()
        {
            // Every end setting, easing and callback of the previous use is cleared.
            _duration = null;
            _endPosition = null;
            _endLocalScale = null;
            _endColor = null;
            _onComplete = null;
            _easy = Easy.Linear;

            gameObject.SetActive(true);
            Free = false;
        }

        public AnimatedText SetStartWorldPosition(Vector3 position)
        {
            // The world point is turned into a screen point through the main camera before it
            // becomes the label's position.
            _text.transform.position = Camera.main.WorldToScreenPoint(position);
            return this;
        }

        public AnimatedText SetStartUIPosition(Vector3 position)
        {
            _text.transform.position = position;
            return this;
        }

        public AnimatedText SetStartLocalScale(Vector3 scale)
        {
            _text.transform.localScale = scale;
            return this;
        }

        public AnimatedText SetStartColor(Color color)
        {
            _text.color = color;
            return this;
        }

        public AnimatedText SetEndColor(Color color)
        {
            _endColor = color;
            return this;
        }

        public AnimatedText SetEndLocalScale(Vector3 scale)
        {
            _endLocalScale = scale;
            return this;
        }

        public AnimatedText SetEndWorldPosition(Vector3 position)
        {
            // The point is converted to screen space here, so a camera move after this call does
            // not change the target.
            _endPosition = Camera.main.WorldToScreenPoint(position);
            return this;
        }

        public AnimatedText SetEndUIPosition(Vector3 position)
        {
            _endPosition = position;
            return this;
        }

        public AnimatedText SetText(string text)
        {
            _text.SetText(text);
            return this;
        }

        public AnimatedText SetDuration(float duration)
        {
            _duration = duration;
            return this;
        }

        public AnimatedText OnComplete(Action onComplete)
        {
            _onComplete = onComplete;
            return this;
        }

        public AnimatedText SetEasy(Easy easy)
        {
            _easy = easy;

            return this;
        }

        public AnimatedText Play()
        {
            // Validation comes first, so a missing duration or transform end logs an error and
            // nothing starts.
            if (!CheckRequiredSettings())
            {
                return this;
            }

            if (Free)
            {
                Debug.LogError("Need call StartUse previous play animation");
                return this;
            }

            // The tween is picked by which ends are set: position only, scale only, or both. The
            // case of neither was rejected above, so the casts in the last branch cannot meet a
            // null.
            if (_endPosition != null && _endLocalScale == null)
            {
                _transformTween = PeltalixTween.ToPosition(transform, (Vector3)_endPosition, (float)_duration).SetEasy(_easy).OnComplete(OnComplete);
            }
            else if (_endPosition == null && _endLocalScale != null)
            {
                _transformTween = PeltalixTween.ToLocalScale(transform, (Vector3)_endLocalScale, (float)_duration).SetEasy(_easy).OnComplete(OnComplete);

            }
            else
            {
                _transformTween = PeltalixTween.ToTransform(transform, (float)_duration)
                    .ToPosition((Vector3)_endPosition)
                    .ToScale((Vector3)_endLocalScale)
                    .SetEasy(_easy)
                    .OnComplete(OnComplete);
            }

            if (_endColor != null)
            {
                // This tween runs over the same duration. Whichever tween finishes first runs
                // OnComplete, and the second call returns early because the label is already Free.
                _colorTween = PeltalixTween.ToColor(_text, (Color)_endColor, (float)_duration).OnComplete(OnComplete);
            }

            return this;
        }

        public void Stop(bool invokeOnComplete = false)
        {
            // The callback runs before the tweens are stopped, and not again on a freed label.
            if (invokeOnComplete && !Free)
            {
                _onComplete?.Invoke();
            }

            _colorTween?.Stop(false);
            _transformTween?.Stop(false);

            Free = true;
        }

        /// <summary>
        /// Both tweens share this completion handler. The Free guard limits the caller's callback
        /// to one run per use, including after Stop.
        /// </summary>
        private void OnComplete()
        {
            if (Free)
            { return; }

            _onComplete?.Invoke();

            _colorTween = null;
            _transformTween = null;

            // The label is hidden before it is marked free, so a reused instance stays hidden
            // until StartUse activates it again.
            gameObject.SetActive(false);

            Free = true;
        }

        /// <summary>
        /// Only the duration and one transform end are required. Text, start values and color may
        /// stay as the previous use left them, because StartUse does not reset them.
        /// </summary>
        private bool CheckRequiredSettings()
        {
            if (_duration == null)
            {
                Debug.LogError("Not set duration");
                return false;
            }

            if (_endPosition == null && _endLocalScale == null)
            {
                Debug.LogError("Not set end position or local scale");
                return false;
            }

            return true;
        }
    }
}
