/*
 * Turns a Button into a help trigger: each click asks the injected ITooltip to show the text and
 * video clip set in the Inspector, anchored at this object's transform position.
 */
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.Tooltip;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Peltalix.Nonogram.CodeBase.Settings
{
    [RequireComponent(typeof(Button))]
    public class SettingTooltipHandler: MonoBehaviour
    {
        [Inject]
        private ITooltip _tooltip;
        
        [SerializeField]
        [TextArea]
        private string _tooltipText;
        [SerializeField]
        private VideoClip _videoClip;

        private Button _tooltipButton;
        
        private void Awake()
        {
            _tooltipButton = GetComponent<Button>();
            // The listener is added in Awake and removed in OnDestroy, so adding and removing stay
            // paired over the component's lifetime.
            _tooltipButton.onClick.AddListener(OnShowTooltip);
        }

        private void OnDestroy()
        {
            _tooltipButton.onClick.RemoveListener(OnShowTooltip);
        }

        private void OnShowTooltip()
        {
            _tooltip.Show(transform.position, _tooltipText, _videoClip);
        }
    }
}
