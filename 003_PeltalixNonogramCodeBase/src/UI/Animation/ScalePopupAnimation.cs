/*
 * Pops a window in by scaling its content from _from up to full size while fading the background
 * image to 0.7 alpha, and reverses both on hide.
 */
using System;
using Peltalix.Tools;
using Peltalix.Tools.Tween;
using Peltalix.Tools.Tween.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.UI.Animation
{
	public class ScalePopupAnimation : BaseWindowsAnimation
	{
		[SerializeField] private Image _background;
		[SerializeField] private Transform _content;
		[SerializeField] private Vector3 _from;
		[SerializeField] private float _duration;
		[SerializeField] private Easy _easy;
		
		
		private Tween _tween;
		
		public override void Show()
		{
			// Snapping to _from first means each show starts from the same scale, even if a
			// previous hide was cut off partway.
			_content.localScale = _from;
			
			_tween?.Stop();
			
			_background.SetAlpha(0);
			_background.ToAlpha(0.7f, _duration);
			
			_tween = _content.ToLocalScale(Vector3.one, _duration).SetEasy(_easy);
		}
		
		public override void Hide(Action onComplete)
		{
			_tween?.Stop();
			
			_background.ToAlpha(0, _duration);
			
			_tween = _content.ToLocalScale(_from, _duration).SetEasy(_easy).OnComplete(onComplete);
		}
	
	}
}
