// Stand-in for Unity's UnityEngine.UI controls: Selectable, Button, Toggle, Slider and ScrollRect (Unity's drag,
// bounds, elasticity/inertia and onValueChanged formulas). No visuals are driven.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private bool _interactable = true;
        [SerializeField] private Graphic _targetGraphic;

        public bool interactable
        {
            get => _interactable;
            set => _interactable = value;
        }

        public Graphic targetGraphic
        {
            get => _targetGraphic;
            set => _targetGraphic = value;
        }

        // Interactable itself and not blocked by a CanvasGroup up the hierarchy.
        public virtual bool IsInteractable()
        {
            if (!_interactable)
            {
                return false;
            }

            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }

                    if (group.enabled && group.ignoreParentGroups)
                    {
                        return true;
                    }
                }
            }

            return true;
        }

        // A selectable takes pointer down/up (for its transitions, not modelled), so they stop here as in Unity.
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => _onClick;
            set => _onClick = value;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }

            _onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool _isOn;
        [SerializeField] private ToggleEvent _onValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get => _onValueChanged;
            set => _onValueChanged = value;
        }

        public bool isOn
        {
            get => _isOn;
            set => Set(value, true);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        private void Set(bool value, bool sendCallback)
        {
            if (_isOn == value)
            {
                return;
            }

            _isOn = value;

            if (sendCallback)
            {
                _onValueChanged.Invoke(_isOn);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float _minValue;
        [SerializeField] private float _maxValue = 1f;
        [SerializeField] private bool _wholeNumbers;
        [SerializeField] private float _value;
        [SerializeField] private SliderEvent _onValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get => _onValueChanged;
            set => _onValueChanged = value;
        }

        // Changing a limit re-clamps the value (and reports it when it changed), as Unity.
        public float minValue
        {
            get => _minValue;
            set
            {
                if (_minValue != value)
                {
                    _minValue = value;
                    Set(_value, true);
                }
            }
        }

        public float maxValue
        {
            get => _maxValue;
            set
            {
                if (_maxValue != value)
                {
                    _maxValue = value;
                    Set(_value, true);
                }
            }
        }

        public bool wholeNumbers
        {
            get => _wholeNumbers;
            set
            {
                if (_wholeNumbers != value)
                {
                    _wholeNumbers = value;
                    Set(_value, true);
                }
            }
        }

        public virtual float value
        {
            get => _wholeNumbers ? Mathf.Round(_value) : _value;
            set => Set(value, true);
        }

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            float newValue = Mathf.Clamp(input, _minValue, _maxValue);

            if (_wholeNumbers)
            {
                newValue = Mathf.Round(newValue);
            }

            if (_value == newValue)
            {
                return;
            }

            _value = newValue;

            if (sendCallback)
            {
                _onValueChanged.Invoke(newValue);
            }
        }
    }

    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        public enum MovementType
        {
            Unrestricted = 0,
            Elastic = 1,
            Clamped = 2
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] private RectTransform _content;
        [SerializeField] private bool _horizontal = true;
        [SerializeField] private bool _vertical = true;
        [SerializeField] private MovementType _movementType = MovementType.Elastic;
        [SerializeField] private float _elasticity = 0.1f;
        [SerializeField] private bool _inertia = true;
        [SerializeField] private float _decelerationRate = 0.135f;
        [SerializeField] private RectTransform _viewport;
        [SerializeField] private ScrollRectEvent _onValueChanged = new ScrollRectEvent();

        private Vector2 _pointerStartLocalCursor;
        private Vector2 _contentStartPosition;
        private Vector2 _velocity;
        private bool _dragging;
        private Rect _viewBounds;
        private Rect _contentBounds;
        private Rect _prevViewBounds;
        private Rect _prevContentBounds;
        private Vector2 _prevPosition;
        private bool _hasPrevData;

        public RectTransform content { get => _content; set => _content = value; }
        public bool horizontal { get => _horizontal; set => _horizontal = value; }
        public bool vertical { get => _vertical; set => _vertical = value; }
        public MovementType movementType { get => _movementType; set => _movementType = value; }
        public RectTransform viewport { get => _viewport; set => _viewport = value; }
        public ScrollRectEvent onValueChanged { get => _onValueChanged; set => _onValueChanged = value; }

        protected RectTransform viewRect => _viewport != null ? _viewport : (RectTransform)transform;

        public Vector2 normalizedPosition => new Vector2(NormalizedPosition(0), NormalizedPosition(1));

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                _velocity = Vector2.zero;
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive())
            {
                return;
            }

            UpdateBounds();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out _pointerStartLocalCursor);
            _contentStartPosition = _content.anchoredPosition;
            _dragging = true;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                _dragging = false;
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive())
            {
                return;
            }

            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out Vector2 localCursor))
            {
                return;
            }

            UpdateBounds();
            Vector2 position = _contentStartPosition + (localCursor - _pointerStartLocalCursor);
            Vector2 offset = CalculateOffset(position - _content.anchoredPosition);
            position += offset;

            if (_movementType == MovementType.Elastic)
            {
                if (offset.x != 0)
                {
                    position.x -= RubberDelta(offset.x, _viewBounds.width);
                }

                if (offset.y != 0)
                {
                    position.y -= RubberDelta(offset.y, _viewBounds.height);
                }
            }

            SetContentAnchoredPosition(position);
        }

        // As Unity's re-layout on enable: the current bounds become the reference without a change report.
        protected override void OnEnable()
        {
            base.OnEnable();
            _velocity = Vector2.zero;
            _hasPrevData = false;
        }

        protected override void OnDisable()
        {
            _dragging = false;
            base.OnDisable();
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!_horizontal)
            {
                position.x = _content.anchoredPosition.x;
            }

            if (!_vertical)
            {
                position.y = _content.anchoredPosition.y;
            }

            if (position != _content.anchoredPosition)
            {
                _content.anchoredPosition = position;
                UpdateBounds();
            }
        }

        // Elastic return and inertia when not dragging; reports onValueChanged when bounds or position moved.
        protected virtual void LateUpdate()
        {
            if (_content == null)
            {
                return;
            }

            UpdateBounds();
            float deltaTime = Time.unscaledDeltaTime;
            Vector2 offset = CalculateOffset(Vector2.zero);

            if (deltaTime > 0f)
            {
                if (!_dragging && (offset != Vector2.zero || _velocity != Vector2.zero))
                {
                    Vector2 position = _content.anchoredPosition;

                    for (int axis = 0; axis < 2; axis++)
                    {
                        if (_movementType == MovementType.Elastic && offset[axis] != 0)
                        {
                            float speed = _velocity[axis];
                            position[axis] = SmoothDamp(_content.anchoredPosition[axis], _content.anchoredPosition[axis] + offset[axis], ref speed, _elasticity, deltaTime);
                            _velocity[axis] = Mathf.Abs(speed) < 1 ? 0 : speed;
                        }
                        else if (_inertia)
                        {
                            _velocity[axis] *= Mathf.Pow(_decelerationRate, deltaTime);

                            if (Mathf.Abs(_velocity[axis]) < 1)
                            {
                                _velocity[axis] = 0;
                            }

                            position[axis] += _velocity[axis] * deltaTime;
                        }
                        else
                        {
                            _velocity[axis] = 0;
                        }
                    }

                    if (_movementType == MovementType.Clamped)
                    {
                        position += CalculateOffset(position - _content.anchoredPosition);
                    }

                    SetContentAnchoredPosition(position);
                }

                if (_dragging && _inertia)
                {
                    Vector2 newVelocity = (_content.anchoredPosition - _prevPosition) / deltaTime;
                    _velocity = Vector2.Lerp(_velocity, newVelocity, deltaTime * 10);
                }
            }

            bool changed = _viewBounds != _prevViewBounds || _contentBounds != _prevContentBounds || _content.anchoredPosition != _prevPosition;

            if (changed || !_hasPrevData)
            {
                if (_hasPrevData)
                {
                    _onValueChanged.Invoke(normalizedPosition);
                }

                _hasPrevData = true;
                _prevPosition = _content.anchoredPosition;
                _prevViewBounds = _viewBounds;
                _prevContentBounds = _contentBounds;
            }
        }

        private float NormalizedPosition(int axis)
        {
            UpdateBounds();
            float contentSize = _contentBounds.size[axis];
            float viewSize = _viewBounds.size[axis];

            if (contentSize <= viewSize)
            {
                return _viewBounds.min[axis] > _contentBounds.min[axis] ? 1 : 0;
            }

            return (_viewBounds.min[axis] - _contentBounds.min[axis]) / (contentSize - viewSize);
        }

        // View and content bounds in the view's local space; content smaller than the view is grown around its pivot.
        private void UpdateBounds()
        {
            RectTransform view = viewRect;
            _viewBounds = view.rect;

            if (_content == null)
            {
                _contentBounds = default;
                return;
            }

            var corners = new Vector3[4];
            _content.GetWorldCorners(corners);
            Vector2 min = view.InverseTransformPoint(corners[0]);
            Vector2 max = min;

            for (int i = 1; i < 4; i++)
            {
                Vector2 p = view.InverseTransformPoint(corners[i]);
                min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
                max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
            }

            Vector2 size = max - min;
            Vector2 center = (min + max) * 0.5f;
            AdjustBounds(_content.pivot, ref size, ref center);

            if (_movementType == MovementType.Clamped)
            {
                Vector2 contentMin = center - size * 0.5f;
                Vector2 contentMax = center + size * 0.5f;
                Vector2 delta = Vector2.zero;

                for (int axis = 0; axis < 2; axis++)
                {
                    if (_viewBounds.max[axis] > contentMax[axis])
                    {
                        delta[axis] = Math.Min(_viewBounds.min[axis] - contentMin[axis], _viewBounds.max[axis] - contentMax[axis]);
                    }
                    else if (_viewBounds.min[axis] < contentMin[axis])
                    {
                        delta[axis] = Math.Max(_viewBounds.min[axis] - contentMin[axis], _viewBounds.max[axis] - contentMax[axis]);
                    }
                }

                if (delta.sqrMagnitude > float.Epsilon)
                {
                    center = _content.anchoredPosition + delta;

                    if (!_horizontal)
                    {
                        center.x = _content.anchoredPosition.x;
                    }

                    if (!_vertical)
                    {
                        center.y = _content.anchoredPosition.y;
                    }

                    AdjustBounds(_content.pivot, ref size, ref center);
                }
            }

            _contentBounds = new Rect(center - size * 0.5f, size);
        }

        private void AdjustBounds(Vector2 contentPivot, ref Vector2 contentSize, ref Vector2 contentPos)
        {
            Vector2 excess = _viewBounds.size - contentSize;

            for (int axis = 0; axis < 2; axis++)
            {
                if (excess[axis] > 0)
                {
                    contentPos[axis] -= excess[axis] * (contentPivot[axis] - 0.5f);
                    contentSize[axis] = _viewBounds.size[axis];
                }
            }
        }

        private Vector2 CalculateOffset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;

            if (_movementType == MovementType.Unrestricted)
            {
                return offset;
            }

            Vector2 min = _contentBounds.min + delta;
            Vector2 max = _contentBounds.max + delta;

            if (_horizontal)
            {
                float maxOffset = _viewBounds.max.x - max.x;
                float minOffset = _viewBounds.min.x - min.x;
                offset.x = minOffset < -0.001f ? minOffset : maxOffset > 0.001f ? maxOffset : 0f;
            }

            if (_vertical)
            {
                float maxOffset = _viewBounds.max.y - max.y;
                float minOffset = _viewBounds.min.y - min.y;
                offset.y = maxOffset < -0.001f ? maxOffset : minOffset > 0.001f ? minOffset : 0f;
            }

            return offset;
        }

        private static float RubberDelta(float overStretching, float viewSize)
        {
            return (1 - 1 / (Mathf.Abs(overStretching) * 0.55f / viewSize + 1)) * viewSize * Mathf.Sign(overStretching);
        }

        private static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float deltaTime)
        {
            smoothTime = Mathf.Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float x = omega * deltaTime;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float originalTo = target;
            target = current - change;
            float temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * exp;
            float output = target + (change + temp) * exp;

            if (originalTo - current > 0f == output > originalTo)
            {
                output = originalTo;
                currentVelocity = (output - originalTo) / deltaTime;
            }

            return output;
        }
    }
}
