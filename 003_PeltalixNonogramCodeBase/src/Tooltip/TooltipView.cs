/*
 * Shows a tooltip with text and a video clip over a dimming background, and hides it when the
 * background button is clicked. Show activates the view, fades the background from clear to 80%
 * black and grows the panel from _defaultLocalScale to full size with an EaseOutBack tween, both
 * over _timeForShowing. Hide stops the video and deactivates both objects.
 */
using Peltalix.Tools.Tween;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Peltalix.Nonogram.CodeBase.Tooltip
{
    public class TooltipView: MonoBehaviour, ITooltip
    {
        [SerializeField]
        private float _timeForShowing = 0.5f;
	    [SerializeField]
	    private TooltipPositioning _tooltip;
	    [SerializeField]
	    private Image _background;
	    [SerializeField]
	    private Button _backgroundButton;
        [SerializeField]
        private TMP_Text _text;
        [SerializeField]
        private VideoPlayer _videoPlayer;
        
        [SerializeField]
        private Vector3 _defaultLocalScale = new(0.2f, 0.2f, 0.2f);
        
        private void Start()
        {
            // The listener is added in Start, so it exists only after the view has been active
            // once.
            _backgroundButton.onClick.AddListener(Hide);
        }

        private void OnDestroy()
        {
            _backgroundButton.onClick.RemoveListener(Hide);
        }

        public void Show(Vector2 position, string text, VideoClip videoClip)
        {
            gameObject.SetActive(true);
	        _videoPlayer.clip = videoClip;
	        _text.SetText(text);
            _background.color = Color.clear;
	        _background.ToColor(new Color(0,0,0, 0.8f), _timeForShowing);

	        _tooltip.gameObject.SetActive(true);
	        _tooltip.SetPosition(position);
	        // The scale is set after SetPosition. Because positioning uses the unscaled rect, the
	        // clamp is computed for the full-size panel.
	        _tooltip.transform.localScale = _defaultLocalScale;
	        _videoPlayer.Play();            
	        _tooltip.transform.ToLocalScale(Vector3.one, _timeForShowing)
		        .SetEasy(Peltalix.Tools.Tween.Data.Easy.EaseOutBack);
        }

        public void Hide()
        {
	        _videoPlayer.Stop();
	        _tooltip.gameObject.SetActive(false);
            gameObject.SetActive(false);

        }
    }
}
