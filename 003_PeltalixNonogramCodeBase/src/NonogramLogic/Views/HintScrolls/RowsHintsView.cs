/*
 * Horizontal hint strip to the left of the grid. It sizes the viewport's width to the screen gap
 * between the canvas's left edge and the grid's left edge. It also keeps the viewport's left edge
 * inside the canvas, moving it back toward its start when there is room.
 */
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.HintScrolls
{
    public class RowsHintsView : BaseHintsView
    {
        private const float PercentTakeScreen = 0.25f;
        protected override float HintMinimumSize { get; set; }
        protected override float BaseHintSize { get; set; }
        protected override RectTransform.Axis Axis => RectTransform.Axis.Horizontal;

        public override void Initialize(RectTransform canvasRect, RectTransform viewport, RectTransform gridRect, float scaleFactor)
        {
            base.Initialize(canvasRect, viewport, gridRect, scaleFactor);

            BaseHintSize = viewport.rect.width;
            // Example: canvas width 1080 and scale factor 1 give 1080 * 0.25 - 0.25 = 269.75.
            HintMinimumSize = canvasRect.rect.width * PercentTakeScreen - PercentTakeScreen / scaleFactor;
        }

        public override void UpdateScaleFactor(float scaleFactor)
        {
            base.UpdateScaleFactor(scaleFactor);
            HintMinimumSize = _canvasRect.rect.width * PercentTakeScreen - (PercentTakeScreen / scaleFactor);
        }

        protected override bool NeedResetPosition() => _viewport.anchoredPosition.x < _startPosition.x;

        protected override void ChangePosition(Vector4 overflow)
        {
            // A positive left overflow moves the viewport right by that much; a negative one moves
            // it left toward the canvas edge.
            _viewport.position = new Vector2(_viewport.position.x + overflow.x, _viewport.position.y);
        }

        /// <summary>
        /// Leftward moves only happen while the viewport sits right of its start; being left of the
        /// start is handled by NeedResetPosition.
        /// </summary>
        protected override bool NeedChangePosition(Vector4 overflow) =>
            overflow.x > 0 || overflow.x < 0 && _viewport.anchoredPosition.x > _startPosition.x;

        protected override float GetSizeOfHint()
        {
            float length = 0;
            if (_canvasRect != null && _viewport != null && _canvas != null)
            {
                // Uses the local point half a width left of each pivot, which is the left edge
                // when the pivot is centred. Example: grid left at screen x 500 and canvas left at
                // 100 with scale 2 give 200. A grid further left than the canvas gives 0.
                var gridPosition = RectTransformUtility.WorldToScreenPoint(_canvas.worldCamera,
                    _gridRect.TransformPoint(new Vector3(-_gridRect.rect.width / 2f, 0, 0)));
                var canvasPosition = RectTransformUtility.WorldToScreenPoint(_canvas.worldCamera,
                    _canvasRect.TransformPoint(new Vector3(-_canvasRect.rect.width / 2f, 0, 0)));
                length = gridPosition.x - canvasPosition.x;
                length /= _scaleFactor;

                if (length <= 0)
                {
                    length = 0;
                }
            }

            return length;
        }
    }
}
