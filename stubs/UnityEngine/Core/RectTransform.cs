// Stand-in for UnityEngine.RectTransform (Unity engine, not available here): anchors, pivot, size and the
// rectangle they give inside the parent's rectangle; no layout pass runs.
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
        }

        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public static event Action<RectTransform> reapplyDrivenProperties;

        private Vector2 ParentSize
        {
            get
            {
                RectTransform parentRect = m_Parent as RectTransform;
                return parentRect == null ? Vector2.zero : parentRect.rect.size;
            }
        }

        // The point of the parent's rectangle from which anchoredPosition is measured.
        private Vector2 AnchorReference
        {
            get
            {
                RectTransform parentRect = m_Parent as RectTransform;
                if (parentRect == null)
                {
                    return Vector2.zero;
                }
                Rect parent = parentRect.rect;
                Vector2 anchor = new Vector2(Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x), Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
                return new Vector2(parent.x + parent.width * anchor.x, parent.y + parent.height * anchor.y);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = m_SizeDelta + Vector2.Scale(m_AnchorMax - m_AnchorMin, ParentSize);
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        /// <summary>
        /// Here localPosition is stored and anchoredPosition is derived from it, so changing the
        /// anchors, the pivot or the parent's size shifts anchoredPosition and leaves the object
        /// where it was, whereas Unity stores anchoredPosition and moves the object instead.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorReference; }
            set
            {
                Vector2 reference = AnchorReference;
                localPosition = new Vector3(reference.x + value.x, reference.y + value.y, localPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get { Vector2 anchored = anchoredPosition; return new Vector3(anchored.x, anchored.y, localPosition.z); }
            set { anchoredPosition = value; localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                m_SizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, m_Pivot);
            }
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            Matrix4x4 matrix = localToWorldMatrix;
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = matrix.MultiplyPoint3x4(fourCornersArray[i]);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int index = (int)axis;
            Vector2 delta = m_SizeDelta;
            delta[index] = size - ParentSize[index] * (m_AnchorMax[index] - m_AnchorMin[index]);
            m_SizeDelta = delta;
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = (edge == Edge.Top || edge == Edge.Bottom) ? 1 : 0;
            bool fromEnd = edge == Edge.Top || edge == Edge.Right;
            float anchor = fromEnd ? 1f : 0f;
            Vector2 min = m_AnchorMin;
            Vector2 max = m_AnchorMax;
            min[axis] = anchor;
            max[axis] = anchor;
            m_AnchorMin = min;
            m_AnchorMax = max;
            Vector2 delta = m_SizeDelta;
            delta[axis] = size;
            m_SizeDelta = delta;
            Vector2 anchored = anchoredPosition;
            anchored[axis] = fromEnd ? -inset - size * (1f - m_Pivot[axis]) : inset + size * m_Pivot[axis];
            anchoredPosition = anchored;
        }

        public void ForceUpdateRectTransforms()
        {
            if (reapplyDrivenProperties != null)
            {
                reapplyDrivenProperties(this);
            }
        }
    }
}
