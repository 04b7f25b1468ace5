// Stand-in for Unity's UnityEngine.RectTransform and RectTransformUtility: anchors, pivot and size, with the
// local position derived from the parent rect as Unity does (anchoredPosition is the stored value).
using System;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        [SerializeField] private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 _anchoredPosition;
        [SerializeField] private Vector2 _sizeDelta = new Vector2(100f, 100f);
        [SerializeField] private Vector2 _pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin
        {
            get => _anchorMin;
            set => _anchorMin = value;
        }

        public Vector2 anchorMax
        {
            get => _anchorMax;
            set => _anchorMax = value;
        }

        public Vector2 anchoredPosition
        {
            get => _anchoredPosition;
            set => _anchoredPosition = value;
        }

        public Vector2 sizeDelta
        {
            get => _sizeDelta;
            set => _sizeDelta = value;
        }

        public Vector2 pivot
        {
            get => _pivot;
            set => _pivot = value;
        }

        public Rect rect => RectIn(ParentRect());

        // Size = anchor spread * parent size + sizeDelta; the rect is placed around the pivot.
        internal Rect RectIn(Rect parentRect)
        {
            float width = parentRect.width * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x;
            float height = parentRect.height * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y;
            return new Rect(-_pivot.x * width, -_pivot.y * height, width, height);
        }

        public Vector2 offsetMin
        {
            get => new Vector2(_anchoredPosition.x - _sizeDelta.x * _pivot.x, _anchoredPosition.y - _sizeDelta.y * _pivot.y);
            set
            {
                Vector2 offset = value - offsetMin;
                _sizeDelta -= offset;
                _anchoredPosition += new Vector2(offset.x * (1f - _pivot.x), offset.y * (1f - _pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get => new Vector2(_anchoredPosition.x + _sizeDelta.x * (1f - _pivot.x), _anchoredPosition.y + _sizeDelta.y * (1f - _pivot.y));
            set
            {
                Vector2 offset = value - offsetMax;
                _sizeDelta += offset;
                _anchoredPosition += new Vector2(offset.x * _pivot.x, offset.y * _pivot.y);
            }
        }

        // x/y follow the anchors and the parent rect; z is kept by the base transform.
        public override Vector3 localPosition
        {
            get => LocalPositionIn(ParentRect());
            set
            {
                Vector2 reference = AnchorReference(ParentRect());
                _anchoredPosition = new Vector2(value.x - reference.x, value.y - reference.y);
                base.localPosition = value;
            }
        }

        internal Vector3 LocalPositionIn(Rect parentRect)
        {
            Vector2 reference = AnchorReference(parentRect);
            return new Vector3(reference.x + _anchoredPosition.x, reference.y + _anchoredPosition.y, base.localPosition.z);
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 delta = _sizeDelta;
            delta[i] = size - ParentRect().size[i] * (_anchorMax[i] - _anchorMin[i]);
            _sizeDelta = delta;
        }

        /// <summary>
        /// Unlike Unity, which logs an error and returns when the array is null or shorter than
        /// four, this stub indexes it directly and throws.
        /// </summary>
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        // Bottom-left, top-left, top-right, bottom-right, in world space.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);

            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }

        private Rect ParentRect()
        {
            return parent is RectTransform rectParent ? rectParent.rect : new Rect(0f, 0f, 0f, 0f);
        }

        // The point of the parent rect the anchored position is measured from: the anchors lerped by the pivot.
        private Vector2 AnchorReference(Rect p)
        {
            return new Vector2(p.x + p.width * Mathf.LerpUnclamped(_anchorMin.x, _anchorMax.x, _pivot.x),
                p.y + p.height * Mathf.LerpUnclamped(_anchorMin.y, _anchorMax.y, _pivot.y));
        }
    }

    // A world-space affine frame (origin, axes, rotation), built top-down so deep hierarchies are walked once.
    internal struct UiFrame
    {
        internal Vector3 O;
        internal Vector3 X;
        internal Vector3 Y;
        internal Vector3 Z;
        internal Quaternion R;

        internal static UiFrame Of(Transform t)
        {
            Vector3 o = t.TransformPoint(Vector3.zero);
            return new UiFrame
            {
                O = o,
                X = t.TransformPoint(new Vector3(1f, 0f, 0f)) - o,
                Y = t.TransformPoint(new Vector3(0f, 1f, 0f)) - o,
                Z = t.TransformPoint(new Vector3(0f, 0f, 1f)) - o,
                R = t.rotation
            };
        }

        internal Vector3 Point(float x, float y) => O + X * x + Y * y;

        private Vector3 Dir(Vector3 v) => X * v.x + Y * v.y + Z * v.z;

        internal UiFrame Child(Transform child, Vector3 localPosition)
        {
            Quaternion rotation = child.rotation;
            Quaternion local = Quaternion.Inverse(R) * rotation;
            Vector3 scale = child.localScale;
            return new UiFrame
            {
                O = Dir(localPosition) + O,
                X = Dir(local * new Vector3(scale.x, 0f, 0f)),
                Y = Dir(local * new Vector3(0f, scale.y, 0f)),
                Z = Dir(local * new Vector3(0f, 0f, scale.z)),
                R = rotation
            };
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }

        // Solves the screen point against a rect's world corners (bottom-left, top-left, bottom-right), so any
        // 2D rotation or scale of the rect is handled.
        internal static bool Solve(Vector3 c0, Vector3 c1, Vector3 c3, Rect r, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;

            if (cam != null)
            {
                c0 = cam.WorldToScreenPoint(c0);
                c1 = cam.WorldToScreenPoint(c1);
                c3 = cam.WorldToScreenPoint(c3);
            }

            Vector2 origin = c0;
            Vector2 ex = (Vector2)c3 - origin;
            Vector2 ey = (Vector2)c1 - origin;
            Vector2 d = screenPoint - origin;
            float det = ex.x * ey.y - ex.y * ey.x;

            if (Math.Abs(det) < 1e-12f)
            {
                return false;
            }

            float a = (d.x * ey.y - d.y * ey.x) / det;
            float b = (ex.x * d.y - ex.y * d.x) / det;
            localPoint = new Vector2(r.xMin + a * r.width, r.yMin + b * r.height);
            return true;
        }
    }
}
