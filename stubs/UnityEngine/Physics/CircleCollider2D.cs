// Stand-in for UnityEngine.CircleCollider2D (Unity engine, not available here): a circle around offset, scaled by the larger of the X and Y scales.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        private float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }

        internal override bool ContainsWorldPoint(Vector2 point)
        {
            Vector2 c = transform.TransformPoint(offset);
            float r = WorldRadius();
            return (point - c).sqrMagnitude <= r * r;
        }

        internal override Bounds ComputeWorldBounds()
        {
            Vector3 c = transform.TransformPoint(offset);
            float r = WorldRadius();
            return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(r * 2f, r * 2f, 0f));
        }

        internal override List<Vector2[]> WorldPaths()
        {
            return new List<Vector2[]>();
        }
    }
}
