// Stand-in for UnityEngine.UI.ScrollRect (Unity engine, not available here): no dragging or inertia; normalized positions are read from and written to the content's real placement in the viewport.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform m_Content;

        [SerializeField]
        private RectTransform m_Viewport;

        [SerializeField]
        private bool m_Horizontal = true;

        [SerializeField]
        private bool m_Vertical = true;

        [SerializeField]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        private Vector2 m_Velocity;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        public void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        private RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : GetComponent<RectTransform>(); }
        }

        private float GetNormalizedPosition(int axis)
        {
            float viewMin;
            float viewSize;
            float contentMin;
            float contentSize;
            if (!GetBounds(axis, out viewMin, out viewSize, out contentMin, out contentSize))
            {
                return 0f;
            }
            float hidden = contentSize - viewSize;
            if (hidden <= 0f)
            {
                return viewMin > contentMin ? 1f : 0f;
            }
            return (viewMin - contentMin) / hidden;
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            float viewMin;
            float viewSize;
            float contentMin;
            float contentSize;
            if (!GetBounds(axis, out viewMin, out viewSize, out contentMin, out contentSize))
            {
                return;
            }
            float hidden = contentSize - viewSize;
            float newContentMin = viewMin - value * hidden;
            float offset = newContentMin - contentMin;
            if (Mathf.Abs(offset) > 0.01f)
            {
                Vector3 local = m_Content.localPosition;
                if (axis == 0)
                {
                    local.x += offset;
                }
                else
                {
                    local.y += offset;
                }
                m_Content.localPosition = local;
                // Both axes of velocity are zeroed here. Unity's ScrollRect zeroes only the axis
                // being set.
                m_Velocity = Vector2.zero;
                // Fires at once inside the setter, with the position read back after the move.
                // Unity's ScrollRect raises onValueChanged later, from LateUpdate, once it sees
                // that the content moved.
                m_OnValueChanged.Invoke(normalizedPosition);
            }
        }

        private bool GetBounds(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            viewMin = viewSize = contentMin = contentSize = 0f;
            RectTransform view = viewRect;
            if (m_Content == null || view == null)
            {
                return false;
            }

            Rect viewBounds = view.rect;
            viewMin = axis == 0 ? viewBounds.xMin : viewBounds.yMin;
            viewSize = axis == 0 ? viewBounds.width : viewBounds.height;

            Vector3[] corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            float min = float.MaxValue;
            float max = float.MinValue;
            for (int i = 0; i < 4; i++)
            {
                Vector3 local = view.InverseTransformPoint(corners[i]);
                float value = axis == 0 ? local.x : local.y;
                min = Mathf.Min(min, value);
                max = Mathf.Max(max, value);
            }
            contentMin = min;
            contentSize = max - min;
            return true;
        }
    }
}
