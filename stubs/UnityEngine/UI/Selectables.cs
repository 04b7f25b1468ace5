// Stand-in for Unity's UnityEngine.UI controls: Selectable, Button, Toggle, Slider and ScrollRect (Unity's bounds
// and onValueChanged formulas; its drag handlers do nothing, for subclasses to override). No visuals are driven.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private bool _interactable = true;

        public bool interactable
        {
            get => _interactable;
            set => _interactable = value;
        }

        /// <summary>
        /// Only the interactable flag is read here, while Unity also returns false when an
        /// enclosing CanvasGroup disallows interaction.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return _interactable;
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

        /// <summary>
        /// This stub consults no toggle group, whereas Unity's Toggle also notifies its ToggleGroup
        /// when it is turned on.
        /// </summary>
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
        /// <summary>
        /// Only Unrestricted exists here, and it is the default, while Unity also has Elastic and
        /// Clamped, uses Elastic by default and restricts the content's movement to match.
        /// </summary>
        public enum MovementType
        {
            Unrestricted = 0
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] private RectTransform _content;
        [SerializeField] private bool _horizontal = true;
        [SerializeField] private bool _vertical = true;
        [SerializeField] private MovementType _movementType = MovementType.Unrestricted;
        [SerializeField] private RectTransform _viewport;
        [SerializeField] private ScrollRectEvent _onValueChanged = new ScrollRectEvent();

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
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }

        /// <summary>
        /// The body is empty here, while Unity's OnDrag moves the content by the pointer's drag
        /// delta during a left-button drag.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        // As Unity's re-layout on enable: the current bounds become the reference without a change report.
        protected override void OnEnable()
        {
            base.OnEnable();
            _hasPrevData = false;
        }

        // Reports onValueChanged when bounds or position moved.
        protected virtual void LateUpdate()
        {
            if (_content == null)
            {
                return;
            }

            UpdateBounds();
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
    }
}
