/*
 * Fades a UI element in from transparent while sliding it from an offset back to its resting
 * anchored position, on Start or OnEnable as the flags choose. Play stops any running tweens, then
 * starts an alpha tween and a move tween that share one duration and easing.
 */
using Peltalix.Tools.Tween;
using Peltalix.Tools.Tween.Data;
using UnityEngine;

namespace Peltalix.GlobalVisual.BaseUIAnimation.Buttons
{
    public class ElementShower : MonoBehaviour
    {
        [SerializeField] private bool _playOnStart;
        [SerializeField] private bool _playOnEnable;
        [Space]
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private RectTransform _rectTransform;

        [Space]
        [SerializeField] private float _duration = .5f;
        [SerializeField] private Vector2 _offset = new Vector2(0, -50);

        [SerializeField] private Easy _easy;
        private Tween _alphaTween;
        private Tween _moveTween;
        private Vector2 _restPosition;

        private void Start()
        {
            if (_playOnStart) Play();
        }
        private void OnEnable()
        {
            if (_playOnEnable) Play();
        }

        private void Play()
        {
            // Read before the offset is added, so the move tween returns the element to where it
            // stood when Play ran; a move still running keeps the resting place it was heading to.
            Vector2 startPosition = _moveTween != null ? _restPosition : _rectTransform.anchoredPosition;
            _alphaTween?.Stop();
            _moveTween?.Stop();
            _canvasGroup.alpha = 0;
            _restPosition = startPosition;
            // With the default offset (0, -50), an element resting at (0, 0) starts at (0, -50)
            // and rises 50 units.
            _rectTransform.anchoredPosition = startPosition + _offset;

            _alphaTween = _canvasGroup.alpha.ToFloat(1, _duration).OnUpdate(v =>
            {
                if (_canvasGroup != null) _canvasGroup.alpha = v;
            }).SetEasy(_easy);

            // Clearing _moveTween on completion lets the next Play read the element's current
            // position again.
            _moveTween = _rectTransform.ToAnchorMove(startPosition,_duration).SetEasy(_easy).OnComplete(() => _moveTween = null);
        }

    }
}
