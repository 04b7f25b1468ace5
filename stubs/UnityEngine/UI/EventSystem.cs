// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, event data, handler interfaces, ExecuteEvents,
// raycasters and the EventSystem, whose Update runs the standalone input module's mouse steps (buttons 0 and 1).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public abstract class AbstractEventData
    {
        protected bool m_Used;

        public virtual void Reset()
        {
            m_Used = false;
        }

        public virtual void Use()
        {
            m_Used = true;
        }
    }

    public class BaseEventData : AbstractEventData
    {
        /// <summary>
        /// This stub ignores the event system argument, while Unity stores it for
        /// currentInputModule and selectedObject, which this stub lacks.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            eligibleForClick = false;
            pointerId = -1;
            useDragThreshold = true;
        }

        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public bool useDragThreshold { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }

        public bool IsPointerMoving()
        {
            return delta.sqrMagnitude > 0f;
        }
    }

    public struct RaycastResult
    {
        private GameObject _gameObject;

        public GameObject gameObject
        {
            get => _gameObject;
            set => _gameObject = value;
        }

        public BaseRaycaster module;
        public int depth;
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IInitializePotentialDragHandler : IEventSystemHandler
    {
        void OnInitializePotentialDrag(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, e) => h.OnPointerDown((PointerEventData)e);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, e) => h.OnPointerUp((PointerEventData)e);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get; } = (h, e) => h.OnInitializePotentialDrag((PointerEventData)e);
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, e) => h.OnBeginDrag((PointerEventData)e);
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, e) => h.OnDrag((PointerEventData)e);
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, e) => h.OnEndDrag((PointerEventData)e);

        // Calls the handler on every active, enabled component of target that implements T.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);

            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            return handlers.Count > 0;
        }

        // Sends the event to the first object up the hierarchy from root that handles it; returns that object.
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);

            if (handler != null)
            {
                Execute(handler, eventData, callbackFunction);
            }

            return handler;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
        {
            return Handlers<T>(go).Count > 0;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            if (root == null)
            {
                return null;
            }

            for (Transform t = root.transform; t != null; t = t.parent)
            {
                if (CanHandleEvent<T>(t.gameObject))
                {
                    return t.gameObject;
                }
            }

            return null;
        }

        private static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            var result = new List<T>();

            if (go == null || !go.activeInHierarchy)
            {
                return result;
            }

            foreach (T handler in go.GetComponents<T>())
            {
                if (!(handler is Behaviour behaviour) || behaviour.isActiveAndEnabled)
                {
                    result.Add(handler);
                }
            }

            return result;
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract Camera eventCamera { get; }

        public virtual int sortOrderPriority => int.MinValue;

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    public class EventSystem : UIBehaviour
    {
        private const float DragThreshold = 10f;

        [NonSerialized] private readonly PointerEventData[] _pointers = new PointerEventData[2];
        [NonSerialized] private Vector2 _lastMousePosition;

        private static readonly List<EventSystem> _systems = new List<EventSystem>();

        // The first enabled event system; setting one moves it to the front (setting null forgets them all).
        public static EventSystem current
        {
            get => _systems.Count > 0 ? _systems[0] : null;
            set
            {
                if (value == null)
                {
                    _systems.Clear();
                    return;
                }

                _systems.Remove(value);
                _systems.Insert(0, value);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _systems.Add(this);
        }

        protected override void OnDisable()
        {
            _systems.Remove(this);
            base.OnDisable();
        }

        // Every active raycaster's hits, topmost first: higher sort order first, then later-drawn canvases, each
        // raycaster's own hits already topmost first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var groups = new List<(int order, int rank, List<RaycastResult> hits)>();

            foreach (GameObject root in new List<GameObject>(EngineHost.Roots))
            {
                foreach (BaseRaycaster raycaster in root.GetComponentsInChildren<BaseRaycaster>())
                {
                    if (raycaster.IsActive())
                    {
                        var hits = new List<RaycastResult>();
                        raycaster.Raycast(eventData, hits);
                        groups.Add((raycaster.sortOrderPriority, groups.Count, hits));
                    }
                }
            }

            groups.Sort((a, b) => a.order != b.order ? b.order.CompareTo(a.order) : b.rank.CompareTo(a.rank));

            foreach ((int, int, List<RaycastResult> hits) group in groups)
            {
                raycastResults.AddRange(group.hits);
            }
        }

        // The standalone input module: press, release, drag for the left and right mouse buttons.
        protected virtual void Update()
        {
            if (current != this)
            {
                return;
            }

            Vector2 mouse = Input.mousePosition;
            Vector2 delta = mouse - _lastMousePosition;
            _lastMousePosition = mouse;
            RaycastResult? hit = null;

            for (int button = 0; button < 2; button++)
            {
                bool down = Input.GetMouseButtonDown(button);
                bool up = Input.GetMouseButtonUp(button);
                PointerEventData data = _pointers[button];

                if (!down && !up && !Input.GetMouseButton(button) && (data == null || (data.pointerPress == null && data.pointerDrag == null)))
                {
                    continue;
                }

                if (data == null)
                {
                    data = _pointers[button] = new PointerEventData(this) { pointerId = -1 - button, button = (PointerEventData.InputButton)button };
                }

                data.Reset();
                data.position = mouse;
                data.delta = delta;

                if (hit == null)
                {
                    var results = new List<RaycastResult>();
                    RaycastAll(data, results);
                    hit = results.Count > 0 ? results[0] : default(RaycastResult);
                }

                data.pointerCurrentRaycast = hit.Value;
                ProcessPress(data, down, up);
                ProcessDrag(data);
            }
        }

        private static void ProcessPress(PointerEventData data, bool pressed, bool released)
        {
            GameObject over = data.pointerCurrentRaycast.gameObject;

            if (pressed)
            {
                // Unity also counts clicks (clickCount and clickTime) and updates the selection on
                // press, which this stub does not do.
                data.eligibleForClick = true;
                data.delta = Vector2.zero;
                data.dragging = false;
                data.useDragThreshold = true;
                data.pressPosition = data.position;
                data.pointerPressRaycast = data.pointerCurrentRaycast;
                GameObject newPressed = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler);

                if (newPressed == null)
                {
                    newPressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
                }

                data.pointerPress = newPressed;
                data.rawPointerPress = over;
                data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);

                if (data.pointerDrag != null)
                {
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
                }
            }

            if (released)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);

                if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
                {
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
                }

                data.eligibleForClick = false;
                data.pointerPress = null;
                data.rawPointerPress = null;

                // Unity sends a drop event up the hierarchy under the pointer before ending a
                // drag, but this stub sends none.
                if (data.pointerDrag != null && data.dragging)
                {
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
                }

                data.dragging = false;
                data.pointerDrag = null;
            }
        }

        private static void ProcessDrag(PointerEventData data)
        {
            if (!data.IsPointerMoving() || data.pointerDrag == null)
            {
                return;
            }

            if (!data.dragging && (!data.useDragThreshold || (data.pressPosition - data.position).sqrMagnitude >= DragThreshold * DragThreshold))
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                data.dragging = true;
            }

            if (data.dragging)
            {
                if (data.pointerPress != data.pointerDrag)
                {
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                    data.rawPointerPress = null;
                }

                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    // Hits the active raycast-target graphics of its own canvas under the point, topmost (last drawn) first.
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        private Canvas Canvas => GetComponent<Canvas>();

        public override int sortOrderPriority
        {
            get
            {
                Canvas canvas = Canvas;
                // Unity gives sortingOrder only for overlay canvases. Here camera-mode canvases
                // give it as well, since they run as overlay.
                return canvas != null && canvas.renderMode != RenderMode.WorldSpace ? canvas.sortingOrder : base.sortOrderPriority;
            }
        }

        public override Camera eventCamera
        {
            get
            {
                Canvas canvas = Canvas;
                return canvas != null && canvas.renderMode == RenderMode.WorldSpace ? canvas.worldCamera : null;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas canvas = Canvas;

            if (canvas == null || !canvas.isActiveAndEnabled)
            {
                return;
            }

            var hits = new List<RaycastResult>();
            int depth = 0;
            var root = (RectTransform)transform;
            Collect(root, UiFrame.Of(root), root.rect, canvas, eventCamera, eventData.position, ref depth, hits);

            hits.Sort((a, b) => b.depth.CompareTo(a.depth));
            resultAppendList.AddRange(hits);
        }

        // Draw order: parents before children, siblings in order; nested canvases draw their own graphics.
        private void Collect(Transform t, UiFrame frame, Rect rect, Canvas canvas, Camera cam, Vector2 point, ref int depth, List<RaycastResult> hits)
        {
            Canvas own = t.GetComponent<Canvas>();

            if (own != null && own != canvas && own.enabled)
            {
                return;
            }

            foreach (Graphic graphic in t.GetComponents<Graphic>())
            {
                depth++;

                // Unity also skips culled graphics and, by default, graphics facing away from the
                // event camera, and it checks blocking objects. This stub checks none of these.
                if (!graphic.enabled || !graphic.raycastTarget
                    || !RectTransformUtility.Solve(frame.Point(rect.xMin, rect.yMin), frame.Point(rect.xMin, rect.yMax), frame.Point(rect.xMax, rect.yMin), rect, point, cam, out Vector2 local)
                    || !rect.Contains(local) || !graphic.Raycast(point, cam))
                {
                    continue;
                }

                hits.Add(new RaycastResult
                {
                    gameObject = graphic.gameObject,
                    module = this,
                    depth = depth
                });
            }

            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);

                if (!child.gameObject.activeSelf)
                {
                    continue;
                }

                if (child is RectTransform childRect)
                {
                    Collect(child, frame.Child(child, childRect.LocalPositionIn(rect)), childRect.RectIn(rect), canvas, cam, point, ref depth, hits);
                }
                else
                {
                    Collect(child, frame.Child(child, child.localPosition), new Rect(0f, 0f, 0f, 0f), canvas, cam, point, ref depth, hits);
                }
            }
        }
    }
}
