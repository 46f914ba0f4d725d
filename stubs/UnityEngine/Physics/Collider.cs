// Stand-in for UnityEngine.Collider (Unity engine, not available here): a 3D shape with world bounds and real ray tests; no simulation.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get; set; }

        public Bounds bounds
        {
            get
            {
                if (!IsLive())
                {
                    return new Bounds(Vector3.zero, Vector3.zero);
                }
                return ComputeWorldBounds();
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!IsLive())
            {
                return false;
            }
            float distance;
            Vector3 normal;
            if (!IntersectRay(ray, out distance, out normal) || distance > maxDistance)
            {
                return false;
            }
            hitInfo = new RaycastHit(this, ray.GetPoint(distance), normal, distance);
            return true;
        }

        internal bool IsLive()
        {
            return m_Enabled && gameObject != null && gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Every subclass that supplies a local box is ray-tested and bounded as that box, so
        /// MeshCollider is handled as the box of its mesh bounds. Unity tests the real shape
        /// instead, such as the triangles of a mesh. A collider that supplies no box never reports
        /// a hit here.
        /// </summary>
        internal virtual bool GetLocalBox(out Bounds localBox)
        {
            localBox = new Bounds(Vector3.zero, Vector3.zero);
            return false;
        }

        internal virtual Bounds ComputeWorldBounds()
        {
            Bounds local;
            if (!GetLocalBox(out local))
            {
                return new Bounds(transform.position, Vector3.zero);
            }
            Matrix4x4 m = transform.localToWorldMatrix;
            Vector3 lo = local.min;
            Vector3 hi = local.max;
            Bounds world = new Bounds(m.MultiplyPoint3x4(lo), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z);
                world.Encapsulate(m.MultiplyPoint3x4(corner));
            }
            return world;
        }

        // The ray is tested against the collider's box in its local space (a hit from inside the shape does not count, as in Unity).
        internal virtual bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Bounds local;
            if (!GetLocalBox(out local))
            {
                return false;
            }
            Vector3 s = transform.lossyScale;
            if (Math.Abs(s.x) < 1e-7f || Math.Abs(s.y) < 1e-7f || Math.Abs(s.z) < 1e-7f)
            {
                Bounds world = ComputeWorldBounds();
                int worldAxis;
                float worldSign;
                if (!SlabTest(ray.origin, ray.direction, world.min, world.max, out distance, out worldAxis, out worldSign))
                {
                    return false;
                }
                normal[worldAxis] = worldSign;
                return true;
            }
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 origin = toLocal.MultiplyPoint3x4(ray.origin);
            Vector3 direction = toLocal.MultiplyVector(ray.direction);
            int axis;
            float sign;
            if (!SlabTest(origin, direction, local.min, local.max, out distance, out axis, out sign))
            {
                return false;
            }
            normal = new Vector3(toLocal[axis, 0], toLocal[axis, 1], toLocal[axis, 2]) * sign;
            normal.Normalize();
            return true;
        }

        internal static bool SlabTest(Vector3 origin, Vector3 direction, Vector3 lo, Vector3 hi, out float enter, out int enterAxis, out float enterSign)
        {
            enter = float.NegativeInfinity;
            enterAxis = 0;
            enterSign = -1f;
            float exit = float.PositiveInfinity;
            for (int a = 0; a < 3; a++)
            {
                if (Math.Abs(direction[a]) < 1e-12f)
                {
                    if (origin[a] < lo[a] || origin[a] > hi[a])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[a] - origin[a]) / direction[a];
                float t2 = (hi[a] - origin[a]) / direction[a];
                float sign = -1f;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    sign = 1f;
                }
                if (t1 > enter)
                {
                    enter = t1;
                    enterAxis = a;
                    enterSign = sign;
                }
                exit = Math.Min(exit, t2);
                if (enter > exit)
                {
                    return false;
                }
            }
            return enter >= 0f && enter <= exit;
        }
    }
}
