// Stand-in for UnityEngine.Collider2D (Unity engine, not available here): a 2D shape placed by its transform, with world-space point tests; no simulation.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; } = Vector2.zero;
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

        public bool OverlapPoint(Vector2 point)
        {
            return IsLive() && ContainsWorldPoint(point);
        }

        internal bool IsLive()
        {
            return enabled && gameObject != null && gameObject.activeInHierarchy;
        }

        // Outlines of the shape in world space (XY), one array per closed path.
        internal virtual List<Vector2[]> WorldPaths()
        {
            return new List<Vector2[]>();
        }

        internal virtual bool ContainsWorldPoint(Vector2 point)
        {
            bool inside = false;
            foreach (Vector2[] path in WorldPaths())
            {
                if (path.Length >= 3 && PointInPolygon(path, point))
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        internal virtual Bounds ComputeWorldBounds()
        {
            float z = transform.position.z;
            Bounds b = new Bounds();
            bool first = true;
            foreach (Vector2[] path in WorldPaths())
            {
                foreach (Vector2 p in path)
                {
                    Vector3 v = new Vector3(p.x, p.y, z);
                    if (first)
                    {
                        b = new Bounds(v, Vector3.zero);
                        first = false;
                    }
                    else
                    {
                        b.Encapsulate(v);
                    }
                }
            }
            return first ? new Bounds(transform.position, Vector3.zero) : b;
        }

        internal Vector2[] ToWorld(IList<Vector2> localPoints)
        {
            Vector2[] world = new Vector2[localPoints.Count];
            for (int i = 0; i < world.Length; i++)
            {
                world[i] = transform.TransformPoint(localPoints[i] + offset);
            }
            return world;
        }

        internal static bool PointInPolygon(Vector2[] polygon, Vector2 point)
        {
            bool inside = false;
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                Vector2 a = polygon[i];
                Vector2 b = polygon[j];
                if ((a.y > point.y) != (b.y > point.y))
                {
                    float x = (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x;
                    if (point.x < x)
                    {
                        inside = !inside;
                    }
                }
            }
            return inside;
        }
    }
}
