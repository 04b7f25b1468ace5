using System;
using Peltalix.Tools;
using Peltalix.Tools.Tween;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.GlobalVisual.Shade
{
    /// <summary>
    /// A full-screen Image faded in over the screen and out again; it blocks clicks while shown.
    /// </summary>
    public class ImageShade : MonoBehaviour, IShade
    {
        [SerializeField] private Image _image;

        /// <summary>
        /// ShadeOut takes as long as the last ShadeIn.
        /// </summary>
        private float _duration = 0.5f;
        private Tween _tween;

        public void ShadeIn(Action onComplete, float duration)
        {
            _duration = duration;
            _tween?.Stop();
            _image.gameObject.SetActive(true);
            _image.SetAlpha(0);
            _tween = _image.ToAlpha(1, duration).OnComplete(onComplete);
        }

        public void ShadeOut()
        {
            _tween?.Stop();
            _tween = _image.ToAlpha(0, _duration).OnComplete(() => _image.gameObject.SetActive(false));
        }
    }
}
