// Stand-in for Unity's UnityEngine.Collider2D and BoxCollider2D: an axis-aligned box used for
// OnMouseDown (EngineHost sends it when a left press lands inside the box's world bounds).
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public virtual bool OverlapPoint(Vector2 point) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 _offset;
        [SerializeField] private Vector2 _size = Vector2.one;

        public Vector2 offset { get => _offset; set => _offset = value; }
        public Vector2 size { get => _size; set => _size = value; }

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 center = transform.TransformPoint(_offset);
            Vector3 scale = transform.lossyScale;
            return Math.Abs(point.x - center.x) <= Math.Abs(_size.x * scale.x) / 2f
                && Math.Abs(point.y - center.y) <= Math.Abs(_size.y * scale.y) / 2f;
        }
    }
}
