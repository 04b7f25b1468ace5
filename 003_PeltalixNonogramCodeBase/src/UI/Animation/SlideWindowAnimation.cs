/*
 * Slides a RectTransform in from one content width to the side to its anchored origin, and on hide
 * slides it back out to the same side.
 */
using System;
using Peltalix.Tools.Tween;
using Peltalix.Tools.Tween.Data;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.UI.Animation
{
	public class SlideWindowAnimation : BaseWindowsAnimation
	{
		[SerializeField] private RectTransform _content;
		[SerializeField] private float _duration;
		[SerializeField] private Easy _easy;
		[SerializeField] private bool _toLeft;
		
		private Tween _tween;

		public override void Show()
		{
			// The offset is one content width: with a width of 1080 and _toLeft set, the panel
			// starts at x = -1080; otherwise it starts at +1080.
			_content.anchoredPosition = new Vector3(_toLeft ? -_content.rect.width : _content.rect.width, 0, 0);
			_tween?.Stop();
			
			_tween = _content.ToAnchorMove(Vector3.zero, _duration).SetEasy(_easy);
		}
		
		
		public override void Hide(Action onComplete)
		{
			_tween?.Stop();
			
			_tween = _content
				.ToAnchorMove(new Vector3(_toLeft ? -_content.rect.width : _content.rect.width, 0, 0), _duration)
				.SetEasy(_easy)
				.OnComplete(onComplete);
		}
	}
}
