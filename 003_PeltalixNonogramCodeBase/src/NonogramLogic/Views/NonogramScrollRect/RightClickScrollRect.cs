/*
 * Replaces ScrollRect dragging: content moves only while the right mouse button drags or while two
 * or more touches are down, and any other drag is consumed without moving it. The base drag
 * handlers are never called, so MoveContentWithSnapping is the only thing that moves content on a
 * drag. Touch pointers are kept in dictionaries keyed by pointer id from OnBeginDrag through
 * OnDrag to OnEndDrag. With two or more touches tracked, the content follows the change in their
 * average position. Zoom here is only a clamped value announced through OnZoom.
 */
using System;
using System.Collections.Generic;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#nullable enable
namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.NonogramScrollRect
{
    public class RightClickScrollRect : ScrollRect, IZoom
    {
        private const bool USE_RIGHT_MOUSE = true;
        private const bool USE_TWO_FINGERS = true;
        private const float MIN_ZOOM = 0.6f;
        private const float MAX_ZOOM = 2.6f;

        /// <summary>
        /// Two-finger centre moves of this many pixels or fewer are ignored.
        /// </summary>
        private const float MOVEMENT_THRESHOLD = 0.5f;
        /// <summary>
        /// A touch within this many pixels of the event position is taken as the event's finger.
        /// </summary>
        private const float TOUCH_DETECTION_RADIUS = 20f;

        /// <summary>
        /// -1 means free movement on that axis; any other value is a step size that the content
        /// snaps to.
        /// </summary>
        protected virtual int HorizontalSnapSize => -1;
        protected virtual int VerticalSnapSize => -1;

        public event Action<float>? OnZoom;

        private Dictionary<int, Vector2> _activeTouches = new Dictionary<int, Vector2>();
        private Dictionary<int, Vector2> _previousTouchPositions = new Dictionary<int, Vector2>();
        private Dictionary<int, Vector2> _initialTouchPositions = new Dictionary<int, Vector2>();
        private Dictionary<int, int> _touchIdToFingerId = new Dictionary<int, int>();

        private Dictionary<int, Vector2> _touchMovementVectors = new Dictionary<int, Vector2>();

        /// <summary>
        /// SetZoom keeps this between MIN_ZOOM and MAX_ZOOM.
        /// </summary>
        private float _currentZoom = 1f;
        private bool _isDragging = false;
        private Vector2 _lastPointerPosition;
        private Vector2 _dragStartPosition;
        private Vector2 _contentStartPosition;
        private Vector2 _lastPinchCenter;

        protected override void Awake()
        {
            base.Awake();
            _currentZoom = 1f;
        }
        
        public override void OnBeginDrag(PointerEventData eventData)
        {
            bool isRightMouseDrag = eventData.button == PointerEventData.InputButton.Right;
            // A second touch turns any drag, whatever its button, into a content drag.
            bool isTwoFingerDrag = Input.touchCount >= 2;

            if (isTwoFingerDrag)
            {
                isRightMouseDrag = true;

                // Mouse pointer ids are negative in Unity's event system, so only touches get
                // tracked.
                if (eventData.pointerId >= 0)
                {
                    for (int i = 0; i < Input.touchCount; i++)
                    {
                        Touch touch = Input.GetTouch(i);
                        if (Vector2.Distance(touch.position, eventData.position) < TOUCH_DETECTION_RADIUS)
                        {
                            _touchIdToFingerId[eventData.pointerId] = touch.fingerId;
                            break;
                        }
                    }

                    _activeTouches[eventData.pointerId] = eventData.position;
                    _previousTouchPositions[eventData.pointerId] = eventData.position;
                    _initialTouchPositions[eventData.pointerId] = eventData.position;
                    _touchMovementVectors[eventData.pointerId] = Vector2.zero;
                }
            }

            if (!isRightMouseDrag)
            {
                eventData.Use();
                return;
            }

            _isDragging = true;

            // With two tracked touches the drag starts at their centre, and the snap maths
            // measures travel from there.
            if (_activeTouches.Count >= 2)
            {
                _dragStartPosition = CalculateTouchesCenter();
            }
            else
            {
                _dragStartPosition = eventData.position;
            }

            // Snapping sets the position to this start plus whole steps, so it must be taken at
            // drag start.
            _contentStartPosition = content.anchoredPosition;
            _lastPointerPosition = _dragStartPosition;
        }

        public override void OnDrag(PointerEventData eventData)
        {
            // A right-button drag counts only if OnBeginDrag accepted it and set _isDragging.
            bool isRightMouseDrag =
                eventData.button == PointerEventData.InputButton.Right && _isDragging;

            bool isTwoFingerDrag = Input.touchCount >= 2 && _isDragging;


            if (isTwoFingerDrag)
            {
                isRightMouseDrag = true;

                if (eventData.pointerId >= 0)
                {
                    if (_activeTouches.ContainsKey(eventData.pointerId))
                    {
                        // The stored position becomes the previous one before it is replaced
                        // below, so the centre delta covers this event's move.
                        _previousTouchPositions[eventData.pointerId] = _activeTouches[eventData.pointerId];

                        if (_initialTouchPositions.ContainsKey(eventData.pointerId))
                        {
                            _touchMovementVectors[eventData.pointerId] =
                                eventData.position - _initialTouchPositions[eventData.pointerId];
                        }
                    }
                    else
                    {
                        // A finger first tracked here starts from where it is now.
                        _previousTouchPositions[eventData.pointerId] = eventData.position;
                    }

                    _activeTouches[eventData.pointerId] = eventData.position;
                }
            }

            if (!isRightMouseDrag)
            {
                eventData.Use();
                return;
            }
            
            // Two-finger path: the content follows the change in the tracked fingers' centre, not
            // in any one pointer.
            if (_activeTouches.Count >= 2)
            {
                Vector2 currentTouchesCenter = CalculateTouchesCenter();
                Vector2 previousTouchesCenter = CalculatePreviousTouchesCenter();

                Vector2 centerDelta = currentTouchesCenter - previousTouchesCenter;

                // This must be set before the move and even when nothing moved, since the
                // single-pointer path and the snap maths both read it.
                _lastPointerPosition = currentTouchesCenter;

                if (centerDelta.magnitude > MOVEMENT_THRESHOLD)
                {
                    MoveContentWithSnapping(centerDelta);
                }

                return;
            }

            // Single-pointer path. Example: a last position of (100, 50) and an event at (110, 45)
            // move free content by (10, -5).
            Vector2 movementDelta = eventData.position - _lastPointerPosition;
            _lastPointerPosition = eventData.position;

            MoveContentWithSnapping(movementDelta);
        }
        
        /// <summary>
        /// Free axes add the delta. Snapping axes ignore it and place the content from the total
        /// travel since drag start. Example: with step 81, a travel of 100 gives round(1.23) = 1
        /// step, so the content start + 81; a travel of 130 gives 2 steps, + 162.
        /// </summary>
        private void MoveContentWithSnapping(Vector2 pointerDelta)
        {
            Vector2 currentPos = content.anchoredPosition;

            if (horizontal)
            {
                if (HorizontalSnapSize == -1)
                {
                    currentPos.x += pointerDelta.x;
                }
                else
                {
                    var snapCount = Mathf.RoundToInt((_lastPointerPosition.x - _dragStartPosition.x) / HorizontalSnapSize);
                    currentPos.x = _contentStartPosition.x + snapCount * HorizontalSnapSize;
                }
            }

            if (vertical)
            {
                if (VerticalSnapSize == -1)
                {
                    currentPos.y += pointerDelta.y;
                }
                else
                {
                    var snapCount = Mathf.RoundToInt((_lastPointerPosition.y - _dragStartPosition.y) / VerticalSnapSize);
                    currentPos.y = _contentStartPosition.y + snapCount * VerticalSnapSize;
                }
            }
            
            content.anchoredPosition = currentPos;
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            bool isRightMouseDrag =
                eventData.button == PointerEventData.InputButton.Right;


            // Only touch pointers have tracking entries to drop.
            if (eventData.pointerId >= 0)
            {
                _activeTouches.Remove(eventData.pointerId);
                _previousTouchPositions.Remove(eventData.pointerId);
                _initialTouchPositions.Remove(eventData.pointerId);
                _touchMovementVectors.Remove(eventData.pointerId);
                _touchIdToFingerId.Remove(eventData.pointerId);
            }

            // With two fingers down, lifting one leaves a single tracked entry, so all tracking
            // clears and the drag ends even for a left-button event. With more fingers still
            // tracked, a non-right event is consumed and _isDragging stays set.
            if (Input.touchCount < 2 || _activeTouches.Count < 2)
            {
                isRightMouseDrag = true;

                _activeTouches.Clear();
                _previousTouchPositions.Clear();
                _initialTouchPositions.Clear();
                _touchMovementVectors.Clear();
                _touchIdToFingerId.Clear();
            }


            if (!isRightMouseDrag)
            {
                eventData.Use();
                return;
            }

            _isDragging = false;
        }

        private Vector2 CalculateTouchesCenter()
        {
            // Returns zero below two touches; both callers only use it with two or more tracked.
            if (_activeTouches.Count < 2)
                return Vector2.zero;

            Vector2 sum = Vector2.zero;
            foreach (var touch in _activeTouches.Values)
            {
                sum += touch;
            }

            return sum / _activeTouches.Count;
        }

        private Vector2 CalculatePreviousTouchesCenter()
        {
            // With fewer than two previous positions, the last centre stands in, so the delta is
            // measured from it.
            if (_previousTouchPositions.Count < 2)
                return _lastPointerPosition;

            Vector2 sum = Vector2.zero;
            foreach (var touch in _previousTouchPositions.Values)
            {
                sum += touch;
            }

            return sum / _previousTouchPositions.Count;
        }

        public virtual void SetZoom(float zoomValue)
        {
            // Example: 3 becomes 2.6 and 0.2 becomes 0.6. OnZoom fires on every call, even when
            // the value is unchanged.
            _currentZoom = Mathf.Clamp(zoomValue, MIN_ZOOM, MAX_ZOOM);
            OnZoom?.Invoke(_currentZoom);
        }

        public float GetCurrentZoom()
        {
            return _currentZoom;
        }

        public float GetMinZoom()
        {
            return MIN_ZOOM;
        }

        public float GetMaxZoom()
        {
            return MAX_ZOOM;
        }
    }
}
