/*
 * Places the tooltip's RectTransform above a target point and clamps it inside its parent canvas,
 * with an _offset margin from each edge. It is meant only for screen-space overlay canvases; other
 * modes log an error but still run.
 */
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.Tooltip
{
    [RequireComponent(typeof(RectTransform))]
    public class TooltipPositioning: MonoBehaviour
    {
        /// <summary>
        /// The margin in canvas units: 20 from the left and right edges, 150 from the top and
        /// bottom.
        /// </summary>
        [SerializeField]
        private Vector2 _offset = new (20, 150);
        
        private Canvas _parentCanvas;
        private RectTransform _canvasRect;
        private RectTransform _tooltipRect;
        private bool _isInited;

        private void Awake()
        {
            // Init is guarded by _isInited, so it runs once whether Awake or SetPosition comes
            // first.
            if (_isInited == false)
                Init();
        }

        private void Init()
        {
            _parentCanvas = GetComponentInParent<Canvas>();
            _canvasRect = _parentCanvas.GetComponent<RectTransform>();
            _tooltipRect = transform as RectTransform;
            _isInited = true;
        }

        public void SetPosition(Vector2 targetPosition)
        {
            if (_isInited == false)
                Init();

            if (_parentCanvas.renderMode != RenderMode.ScreenSpaceOverlay)
                Debug.LogError("Support only RenderMode.ScreenSpaceOverlay");

            if (_tooltipRect == null)
                return;

            Vector2 sizeDeltaTooltip = _tooltipRect.rect.size;
            // Raised by half its height, so with a centred pivot its bottom edge sits on the
            // target. The sizes come from rect, which ignores localScale.
            Vector2 tooltipPosition = new Vector2(targetPosition.x, targetPosition.y + sizeDeltaTooltip.y * 0.5f);
            Vector2 limitMinPosition = Vector2.zero + _offset;
            Vector2 limitMaxPosition = new Vector2(_canvasRect.rect.width, _canvasRect.rect.height) - _offset;

            float tooltipHalfWidth = sizeDeltaTooltip.x * 0.5f;
            // Example: with a 1920x1080 canvas, a 400x300 tooltip and a target of (100, 900), the
            // point is raised to (100, 1050). x is then clamped to 220..1700 and y to 300..780,
            // which gives (220, 780).
            Vector2 clampPosition = new Vector2(
                Mathf.Clamp(tooltipPosition.x, limitMinPosition.x + tooltipHalfWidth,
                    limitMaxPosition.x - tooltipHalfWidth),
                Mathf.Clamp(tooltipPosition.y, limitMinPosition.y + sizeDeltaTooltip.y * 0.5f,
                    limitMaxPosition.y - sizeDeltaTooltip.y * 0.5f));
            
            _tooltipRect.position = clampPosition;
        }
    }
}
