/*
 * Base for grid cells and hint tiles: keeps the object's grid coordinates and toggles two overlay
 * images, an empty marker and a selection frame. HighlightAnimateImage flashes one image with a
 * cycling colour tween. The single _tween field lets only one flash run per object, and a
 * coroutine stops the flash after two seconds and frees the field for the next call.
 */
using System;
using System.Collections;
using Peltalix.Tools.Tween;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.CanvasGrid
{
    public class GridObject : MonoBehaviour
    {
        /// <summary>
        /// Serialized, and replaced by any Initialize call.
        /// </summary>
        [field: SerializeField] public Vector2Int Coordinates { get; private set; }
        [SerializeField] protected Image _empty;
        [SerializeField] protected Image _selected;

        /// <summary>
        /// Reads 1 when the marker image is active and 0 otherwise, as an int rather than a bool.
        /// </summary>
        public int IsEmpty => _empty.IsActive() ? 1 : 0;
        private Tween _tween;

        public void Initialize(Vector2Int coordinates)
        {
            Coordinates = coordinates;
        }

        public void SetSelectedState(bool selected)
        {
            _selected.gameObject.SetActive(selected);
        }

        public virtual void SetEmptyState(bool empty, bool withAnimation = false, bool changeColor = false)
        {
            _empty.gameObject.SetActive(empty);

            if (withAnimation)
            {
                HighlightAnimateImage(_empty, changeColor);
            }
        }

        public void ToggleEmptyState()
        {
            // Flips the marker from its current active state, so calling this twice restores it.
            _empty.gameObject.SetActive(!_empty.IsActive());
        }
        
        protected void HighlightAnimateImage(Image image, bool changeColor = false, Action onComplete = null)
        {
            // Only one highlight runs at a time; a call made during a running highlight is not
            // animated, and its onComplete runs at once.
            if (_tween != null)
            {
                onComplete?.Invoke();
                return;
            }
            
            // The colour is captured before the tween so the completion can put it back. Example:
            // a white image flashes toward white at alpha 0.3, or toward red at alpha 0.5 when
            // changeColor is set.
            var baseColor = image.color;
            var toColor = baseColor;
            if (changeColor)
            {
                toColor = Color.red;
                toColor.a = 0.5f;
            }
            else
            {
                toColor.a = 0.3f;
            }
            
            // onComplete runs before the colour is restored, so a callback that hides the image
            // still leaves it with its original colour the next time it is shown.
            _tween = PeltalixTween.ToColor(image, toColor, 0.5f).SetCycle(true)
                .OnComplete(() =>
                {
                    onComplete?.Invoke();
                    image.color = baseColor;
                });

            StartCoroutine(DisableAnimation());
        }
        
        private IEnumerator DisableAnimation()
        {
            // The highlight is stopped after 2 seconds, its OnComplete restoring the image, and the
            // slot freed.
            yield return new WaitForSeconds(2f);
            _tween?.Stop(true);
            _tween = null;
        }
    }
}
