/*
 * Fades an image toward an active or a disabled color each time the switch state is set.
 */
using Peltalix.Nonogram.CodeBase.UI.Switch;
using Peltalix.Tools.Tween;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.BottomPanel.DrawStateSwitch
{
    public class EmptySwitchableObject : SwitchableObject
    {
        [SerializeField] private Image _image;
        [SerializeField] private Color _activeColor;
        [SerializeField] private Color _disableColor;
        [SerializeField] private float _changeColorDuration;

        private Tween _tween;

        public override void SetState(bool state)
        {
            // The previous tween is stopped first so that two fades never fight over the image
            // when the state flips quickly.
            _tween?.Stop();
            _tween = PeltalixTween.ToColor(_image, state ? _activeColor : _disableColor, _changeColorDuration);
        }
    }
}
