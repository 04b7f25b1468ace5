// Stand-in for Unity's UnityEngine.Transform: hierarchy (parent, children in sibling order) and
// local/world position, rotation and scale.
// For RectTransform: `localPosition` (get/set) is virtual and every world value reads/writes through it;
// `internal virtual void OnParentChanged()` runs on this transform after its parent changed (after the
// world values were kept when worldPositionStays). The local fields are [SerializeField] so Instantiate
// copies them; parent/children links are [NonSerialized]. A Transform is replaced by a RectTransform
// keeping parent, sibling index, children, localRotation, localScale and localPosition (set through the
// virtual setter once the new transform is linked).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] private Vector3 _localPosition;
        [SerializeField] private Quaternion _localRotation = Quaternion.identity;
        [SerializeField] private Vector3 _localScale = Vector3.one;
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> _children = new List<Transform>();

        public virtual Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }

        internal virtual void OnParentChanged()
        {
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        // Local point -> world point through every parent's position, rotation and scale.
        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + _localRotation * Vector3.Scale(_localScale, point);
            return _parent == null ? p : _parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = (_parent == null ? point : _parent.InverseTransformPoint(point)) - localPosition;
            p = Quaternion.Inverse(_localRotation) * p;
            return new Vector3(Div(p.x, _localScale.x), Div(p.y, _localScale.y), Div(p.z, _localScale.z));
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Transform parent { get => _parent; set => SetParent(value, true); }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t._parent != null)
                {
                    t = t._parent;
                }
                return t;
            }
        }

        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];

        // A direct child by name, or a path of names separated by '/'; inactive children included.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t._children.Find(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == _parent)
            {
                return;
            }
            if (parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("Cannot set the parent of " + name + " to one of its own children.");
                return;
            }
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            GameObject oldRoot = root.gameObject;
            _parent?._children.Remove(this);
            _parent = parent;
            if (parent == null)
            {
                gameObject._scene = oldRoot._scene;
                gameObject._isAssetRoot = oldRoot._isAssetRoot;
            }
            else
            {
                parent._children.Add(this);
            }
            if (worldPositionStays)
            {
                rotation = worldRot;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                _localScale = new Vector3(ps.x == 0f ? worldScale.x : worldScale.x / ps.x, ps.y == 0f ? worldScale.y : worldScale.y / ps.y, ps.z == 0f ? worldScale.z : worldScale.z / ps.z);
                position = worldPos;
            }
            OnParentChanged();
            EngineHost.ActiveChanged(gameObject, wasActive);
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t._parent)
            {
                if (t == parent)
                {
                    return true;
                }
            }
            return false;
        }

        public void SetSiblingIndex(int index)
        {
            if (_parent == null)
            {
                return;
            }
            List<Transform> siblings = _parent._children;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        // Children in sibling order, read by index as Unity's enumerator does.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < _children.Count; i++)
            {
                yield return _children[i];
            }
        }

        internal void CopyLocalsFrom(Transform other)
        {
            _localRotation = other._localRotation;
            _localScale = other._localScale;
        }
    }
}
