/*
 * Gives Unity components extension methods that each build a concrete tween, start it at once and
 * return it so that easing and callbacks can be chained on. Tween is the shared base: it holds
 * timing, easing and callbacks, and runs the subclass's Run coroutine on the PeltalixTweenCore
 * host. It runs Run through RunToEnd, which records when Run ends, so Stop can tell a finished
 * tween from a running one. Because Start has already run before anything can be chained, the Run
 * loops shown pick up a chained ease from the next frame. An OnStart set by chaining is raised
 * only by a later call to Start.
 */
using Peltalix.Tools.Tween.Data;
using Peltalix.Tools.Tween.TweenRealisation;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Tools.Tween
{
    public static class PeltalixTween
    {
        /// <summary>
        /// Accepts null, so a tween field that was never assigned can be stopped without a check.
        /// </summary>
        public static void Stop(Tween tween, bool invokeOnComplete = false)
        {
            tween?.Stop(invokeOnComplete);
        }

        public static PositionTween ToPosition(this Transform target, Vector3 endValue, float duration)
        {
            var tween = new PositionTween(target, endValue, duration);
            tween.Start();
            return tween;
        }

        public static RotationTween ToRotation(this Transform target, Vector3 endValue, float duration)
        {
            var tween = new RotationTween(target, endValue, duration);
            tween.Start();
            return tween;
        }

        public static ScaleTween ToLocalScale(this Transform target, Vector3 endValue, float duration)
        {
            var tween = new ScaleTween(target, endValue, duration);
            tween.Start();
            return tween;
        }

        public static TransformTween ToTransform(this Transform target, float duration)
        {
            TransformTween tween = new TransformTween(target, duration);
            tween.Start();
            return tween;
        }

        public static ColorTween ToColor(this SpriteRenderer target, Color endValue, float duration)
        {
            // The setter closure skips a SpriteRenderer destroyed mid-tween. The getter is called
            // once, in the ColorTween constructor.
            var tween = new ColorTween(() => target != null ? target.color : Color.clear, color =>
            {
                if (target != null)
                    target.color = color;
            }, endValue, duration);
            tween.Start();
            return tween;
        }

        public static ColorTween ToColor(this Graphic target, Color endValue, float duration)
        {
            var tween = new ColorTween(() => target != null ? target.color : Color.clear, color =>
            {
                if (target != null)
                    target.color = color;
            }, endValue, duration);
            tween.Start();
            return tween;
        }

        /// <summary>
        /// The counter's start number is parsed from the text already shown.
        /// </summary>
        public static TMP_ToTextCounterTween ToTextCounter(this TMP_Text target, float endValue, float duration)
        {
            var tween = new TMP_ToTextCounterTween(target, endValue, duration);
            tween.Start();
            return tween;
        }

        public static ImageFillTween ToFillAmount(this Image target, float endValue, float duration)
        {
            ImageFillTween tween = new ImageFillTween(target, endValue, duration);
            tween.Start();
            return tween;
        }

        public static ImageSizeTween ToImageSize(this RectTransform target, float endValue, float duration)
        {
            ImageSizeTween tween = new ImageSizeTween(target, endValue, duration);
            tween.Start();
            return tween;
        }

        public static FloatToTween ToFloat(this float startValue, float endValue, float duration)
        {
            var tween = new FloatToTween(startValue, endValue, duration);
            tween.Start();
            return tween;
        }

        public static AnchoredPositionTween ToAnchorMove(this RectTransform target, Vector2 endValue, float duration)
        {
            var tween = new AnchoredPositionTween(target, endValue, duration);
            tween.Start();
            return tween;
        }

        /// <summary>
        /// Keeps the current RGB and replaces only alpha: (1, 0, 0, 1) with alpha 0 ends at (1, 0,
        /// 0, 0). Target must be non-null, since its color is read directly.
        /// </summary>
        public static ColorTween ToAlpha(this Graphic target, float alpha, float duration)
        {
            var endValue = target.color;
            endValue.a = alpha;
            return target.ToColor(endValue, duration);
        }
    }

    /// <summary>
    /// Subclasses supply Run, which steps once per frame and raises _onUpdate and _onComplete
    /// itself. The base raises _onStart, and raises _onComplete only when Stop is asked to.
    /// </summary>
    public abstract class Tween
    {
        public float Duration { get; protected set; }
        /// <summary>
        /// Taken from Time.time, so tweens follow scaled game time, and a timeScale of 0 freezes
        /// them.
        /// </summary>
        public float StartTime { get; protected set; }
        public Easy EaseType { get; protected set; } = Easy.Linear;

        protected Action _onStart;
        protected Action _onUpdate;
        protected Action _onComplete;
        private Coroutine _coroutine;
        /// <summary>
        /// Set only when Run ends by itself. A tween ended through StopCoroutine never sets it.
        /// </summary>
        private bool _finished;

        protected Tween(float duration)
        {
            Duration = duration;
        }

        public Tween SetEasy(Easy easeType)
        {
            EaseType = easeType;
            return this;
        }

        public Tween OnStart(Action onStart)
        {
            _onStart = onStart;
            return this;
        }

        public Tween OnUpdate(Action onUpdate)
        {
            _onUpdate = onUpdate;
            return this;
        }

        public Tween OnComplete(Action onComplete)
        {
            _onComplete = onComplete;
            return this;
        }

        public Tween Start()
        {
            // With Duration 0 the Run loops shown are never entered, so the end value is written
            // and OnComplete is raised before Start returns.
            StartTime = Time.time;
            _onStart?.Invoke();
            _finished = false;
            // StartCoroutine runs Run up to its first yield immediately, so the first value is
            // written inside this call. After quit there is no host and the tween is skipped.
            _coroutine = PeltalixTweenCore.Core?.StartCoroutine(RunToEnd());
            return this;
        }

        public void Stop(bool invokeOnComplete = false)
        {
            // A tween that has already finished raised OnComplete then, so it is not raised again.
            if (_coroutine != null && !_finished)
            {
                // After quit there is no host, so this returns without clearing _coroutine and
                // without raising OnComplete.
                if (PeltalixTweenCore.Core == null) return;

                PeltalixTweenCore.Core.StopCoroutine(_coroutine);
                // Clearing the handle makes a second Stop do nothing, so this path raises
                // OnComplete at most once per run.
                _coroutine = null;

                if (invokeOnComplete)
                {
                    _onComplete?.Invoke();
                }
            }
        }

        protected abstract IEnumerator Run();

        // Runs Run to its end and marks the tween finished.
        private IEnumerator RunToEnd()
        {
            IEnumerator run = Run();
            while (run.MoveNext())
            {
                yield return run.Current;
            }
            _finished = true;
        }
    }
}
