// Stand-in for UnityEngine.SphereCollider (Unity engine, not available here): a sphere scaled by the largest axis of the object's scale.
using System;

namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        private float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }

        internal override Bounds ComputeWorldBounds()
        {
            float r = WorldRadius();
            return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
        }

        internal override bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 c = transform.TransformPoint(center);
            float r = WorldRadius();
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float q = oc.sqrMagnitude - r * r;
            if (q <= 0f)
            {
                return false;
            }
            float disc = b * b - q;
            if (disc < 0f)
            {
                return false;
            }
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f)
            {
                return false;
            }
            distance = t;
            normal = (ray.GetPoint(t) - c).normalized;
            return true;
        }
    }
}
