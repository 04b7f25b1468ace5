/*
 * Keeps a hint strip's viewport sized and inside the canvas along one axis. Initialize stores the
 * canvas, viewport and grid rects and the viewport's start position. RecalculatePositions then
 * resizes the viewport to the gap the subclass measures between the canvas edge and the grid. It
 * then either shifts the viewport back inside the canvas or returns it to its start. The subclass
 * chooses the axis, the size limits and the direction of each move.
 */
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.HintScrolls
{
    public abstract class BaseHintsView
    {
        protected RectTransform _viewport;
        protected RectTransform _gridRect;
        protected Vector3 _startPosition;
        protected RectTransform _canvasRect;
        protected Canvas _canvas;
        /// <summary>
        /// The subclasses divide screen-pixel distances by this to get canvas units.
        /// </summary>
        protected float _scaleFactor;

        protected abstract float HintMinimumSize { get; set; }
        protected abstract float BaseHintSize { get; set; }
        protected abstract RectTransform.Axis Axis { get; }

        public virtual void Initialize(RectTransform canvasRect, RectTransform viewport, RectTransform gridRect, float scaleFactor)
        {
            _viewport = viewport;
            _gridRect = gridRect;
            _canvasRect = canvasRect;
            _startPosition = viewport.anchoredPosition;
            _scaleFactor = scaleFactor;

            _canvas = _viewport.GetComponentInParent<Canvas>();
        }

        public virtual void UpdateScaleFactor(float scaleFactor)
        {
            _scaleFactor = scaleFactor;
        }

        public void RecalculatePositions()
        {
            // Forces layout first so the world corners read below reflect this frame's sizes.
            Canvas.ForceUpdateCanvases();

            // The overflow is measured before the resize below, so the move decision uses the old
            // size.
            Vector4 overflow = CheckOverlap(_canvasRect, _viewport);

            // Caps the size at 90% of the base size. Example: base 300 and minimum 120 give a
            // range of 120 to 270, so a measured gap of 400 becomes 270 and a gap of 0 becomes
            // 120.
            var result = Mathf.Clamp(GetSizeOfHint(), HintMinimumSize, (BaseHintSize - (BaseHintSize * 0.1f)));

            _viewport.SetSizeWithCurrentAnchors(Axis, result);
            
            // A move takes priority; the reset check only runs when no move was needed.
            if (NeedChangePosition(overflow))
            {
                ChangePosition(overflow);
                return;
            }

            if (NeedResetPosition())
            {
                ResetPosition();
            }
        }

        public void ResetPosition()
        {
            _viewport.anchoredPosition = _startPosition;
        }

        protected abstract bool NeedResetPosition();
        
        protected abstract void ChangePosition(Vector4 overflow);

        protected abstract bool NeedChangePosition(Vector4 overflow);

        public void SetStretchAnchors(RectTransform rectTransform)
        {
            Vector2 minAnchors = new (0f, 0f);
            Vector2 maxAnchors = new (1f, 1f);

            var startPosition = rectTransform.position;
            rectTransform.anchorMin = minAnchors;
            rectTransform.anchorMax = maxAnchors;
            // The world position is restored after the anchor change, and the zeroed offsets then
            // make the rect fill its parent exactly.
            rectTransform.position = startPosition;

            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
        }

        private Rect GetWorldRect(RectTransform rectTransform)
        {
            var worldCorners = new Vector3[4];
            rectTransform.GetWorldCorners(worldCorners);

            // GetWorldCorners orders the corners bottom-left, top-left, top-right, bottom-right,
            // so 0 and 2 are opposite corners.
            var bottomLeft = worldCorners[0];
            var topRight = worldCorners[2];

            return new Rect(bottomLeft, topRight - bottomLeft);
        }

        /// <summary>
        /// Each component is how far inner sticks out past container on one side: x left, y right,
        /// z bottom, w top, with positive meaning outside. Example: container xMin 0 and inner xMin
        /// -20 give x = 20. A null rect gives all zeros, so no move is made.
        /// </summary>
        private Vector4 CheckOverlap(RectTransform container, RectTransform inner)
        {
            if (container == null || inner == null)
            {
                return Vector4.zero;
            }

            Rect containerRect = GetWorldRect(container);
            Rect innerRect = GetWorldRect(inner);

            Vector4 overflow = Vector4.zero;

            overflow.x = containerRect.xMin - innerRect.xMin;
            overflow.y = innerRect.xMax - containerRect.xMax;
            overflow.z = containerRect.yMin - innerRect.yMin;
            overflow.w = innerRect.yMax - containerRect.yMax;

            return overflow;
        }
        
        protected abstract float GetSizeOfHint();
    }
}
