/*
 * Vertical hint strip above the grid. It sizes the viewport's height to the screen gap between the
 * canvas's top edge and the grid's top edge. It also keeps the viewport's top edge from passing
 * the canvas top, moving it back toward its start when there is room.
 */
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.HintScrolls
{
    public class ColumnHintsView : BaseHintsView
    {
        private const float PercentTakeScreen = 0.2f;

        protected override float HintMinimumSize { get; set; }
        protected override float BaseHintSize { get; set; }
        protected override RectTransform.Axis Axis => RectTransform.Axis.Vertical;

        public override void Initialize(RectTransform canvasRect, RectTransform viewport, RectTransform gridRect, float scaleFactor)
        {
            base.Initialize(canvasRect, viewport, gridRect, scaleFactor);

            BaseHintSize = viewport.rect.height;
            // Example: canvas height 1000 and scale factor 2 give 1000 * 0.2 - 0.1 = 199.9.
            HintMinimumSize = canvasRect.rect.height * PercentTakeScreen - PercentTakeScreen / scaleFactor;
        }

        public override void UpdateScaleFactor(float scaleFactor)
        {
            base.UpdateScaleFactor(scaleFactor);
            HintMinimumSize = _canvasRect.rect.height * PercentTakeScreen - (PercentTakeScreen / scaleFactor);
        }

        protected override bool NeedResetPosition() => _viewport.anchoredPosition.y > _startPosition.y;

        protected override void ChangePosition(Vector4 overflow)
        {
            // A positive top overflow moves the viewport down by that much; a negative one moves
            // it up to close the gap.
            _viewport.position = new Vector2(_viewport.position.x, _viewport.position.y - overflow.w);
        }

        /// <summary>
        /// Upward moves only happen while the viewport sits below its start; being above the start
        /// is handled by NeedResetPosition.
        /// </summary>
        protected override bool NeedChangePosition(Vector4 overflow) =>
            overflow.w > 0 || overflow.w < 0 && _viewport.anchoredPosition.y < _startPosition.y;


        protected override float GetSizeOfHint()
        {
            float length = 0;
            if (_canvasRect != null && _viewport != null && _canvas != null)
            {
                // Uses the local point half a height above each pivot, which is the top edge when
                // the pivot is centred. Example: canvas top at screen y 1900 and grid top at 1500
                // with scale 2 give 200. A grid above the canvas top gives 0.
                var gridPosition = RectTransformUtility.WorldToScreenPoint(_canvas.worldCamera,
                    _gridRect.TransformPoint(new Vector3(0, _gridRect.rect.height / 2f, 0)));

                var canvasPosition = RectTransformUtility.WorldToScreenPoint(_canvas.worldCamera,
                    _canvasRect.TransformPoint(new Vector3(0, _canvasRect.rect.height / 2f, 0)));
                length = canvasPosition.y - gridPosition.y;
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
