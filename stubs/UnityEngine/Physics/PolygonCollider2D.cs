// Stand-in for UnityEngine.PolygonCollider2D (Unity engine, not available here): closed local-space paths, point tests by even-odd rule.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class PolygonCollider2D : Collider2D
    {
        private List<Vector2[]> m_Paths = new List<Vector2[]> { DefaultShape() };

        public Vector2[] points
        {
            get { return (Vector2[])m_Paths[0].Clone(); }
            set { SetPath(0, value); }
        }

        public int pathCount
        {
            get { return m_Paths.Count; }
            set
            {
                int count = Math.Max(0, value);
                while (m_Paths.Count > count)
                {
                    m_Paths.RemoveAt(m_Paths.Count - 1);
                }
                while (m_Paths.Count < count)
                {
                    m_Paths.Add(new Vector2[0]);
                }
            }
        }

        public Vector2[] GetPath(int index)
        {
            if (index < 0 || index >= m_Paths.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "Path " + index + " does not exist.");
            }
            return (Vector2[])m_Paths[index].Clone();
        }

        public void SetPath(int index, Vector2[] points)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "Negative path index.");
            }
            if (index >= m_Paths.Count)
            {
                pathCount = index + 1;
            }
            m_Paths[index] = points == null ? new Vector2[0] : (Vector2[])points.Clone();
        }

        internal override List<Vector2[]> WorldPaths()
        {
            List<Vector2[]> world = new List<Vector2[]>(m_Paths.Count);
            foreach (Vector2[] path in m_Paths)
            {
                world.Add(ToWorld(path));
            }
            return world;
        }

        private static Vector2[] DefaultShape()
        {
            Vector2[] pentagon = new Vector2[5];
            for (int i = 0; i < 5; i++)
            {
                float angle = (90f + 72f * i) * Mathf.Deg2Rad;
                pentagon[i] = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * 0.5f;
            }
            return pentagon;
        }
    }
}
