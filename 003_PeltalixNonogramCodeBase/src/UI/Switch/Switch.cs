/*
 * A toggle driven by a Button: each click flips IsOn, raises OnChangeState, sets the left object
 * to the new state and the right one to its opposite, then tweens the knob image to the left
 * marker when on or the right marker when off. Start applies the serialized default state without
 * animation, and the click listener is added on enable and removed on disable.
 */
using System;
using Peltalix.Tools.Tween;
using Peltalix.Tools.Tween.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.UI.Switch
{
    [RequireComponent(typeof(Button))]
    public class Switch : MonoBehaviour
    {
        [SerializeField] private bool _defaultState;

        [Space]
        [SerializeField] private SwitchableObject _leftSwitch;
        [SerializeField] private SwitchableObject _rightSwitch;

        [Space]
        [SerializeField] private Image _switchImage;
        [SerializeField] private Transform _leftPosition;
        [SerializeField] private Transform _rightPosition;
        [Space]
        [SerializeField] private float _switchDuration = 0.5f;

        public bool IsOn { get; private set; }

        public event Action<bool> OnChangeState;

        private Button _button;
        private Tween _tween;

        private void Awake()
        {
            // Cached in Awake because OnEnable, which runs after it, needs the button to
            // subscribe.
            _button = GetComponent<Button>();
        }

        private void Start()
        {
            SetSwitch(_defaultState, instant: true);
        }

        private void OnEnable()
        {
            _button.onClick.AddListener(OnClick);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(OnClick);
        }

        private void OnClick()
        {
            SetSwitch(!IsOn);
        }

        public void SetSwitch(bool isOn, bool instant = false)
        {
            IsOn = isOn;
            // Subscribers are also notified by the initial call from Start, not only by clicks.
            OnChangeState?.Invoke(IsOn);
            _leftSwitch?.SetState(IsOn);
            _rightSwitch?.SetState(!IsOn);

            AnimateSwitch(IsOn ? _leftPosition : _rightPosition, instant);
        }

        private void AnimateSwitch(Transform target, bool instant = false)
        {
            // Stops the previous tween so a quick second click does not leave two tweens moving
            // the image.
            _tween?.Stop(false);
            // Start passes instant, so the knob is placed at its default position with a
            // zero-length tween.
            float duration = instant ? 0 : _switchDuration;
            _tween = _switchImage.transform.ToPosition(target.position, duration)
                .SetEasy(Easy.EaseInBack);
        }
    }
}
