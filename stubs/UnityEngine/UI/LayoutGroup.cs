// Stand-in for UnityEngine.UI.LayoutGroup (Unity engine, not available here): collects its laid-out children and places one with real anchor maths when asked; nothing drives layout passes.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField]
        protected RectOffset m_Padding = new RectOffset();

        [SerializeField]
        protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        private readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
        private Vector2 m_TotalMinSize = Vector2.zero;
        private Vector2 m_TotalPreferredSize = Vector2.zero;
        private Vector2 m_TotalFlexibleSize = Vector2.zero;

        /// <summary>
        /// Padding and childAlignment are stored plainly here. Unity's LayoutGroup also marks the
        /// layout for rebuild when either one changes.
        /// </summary>
        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
            set { m_ChildAlignment = value; }
        }

        protected RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        protected List<RectTransform> rectChildren
        {
            get { return m_RectChildren; }
        }

        public virtual float minWidth
        {
            get { return m_TotalMinSize.x; }
        }

        public virtual float preferredWidth
        {
            get { return m_TotalPreferredSize.x; }
        }

        public virtual float flexibleWidth
        {
            get { return m_TotalFlexibleSize.x; }
        }

        public virtual float minHeight
        {
            get { return m_TotalMinSize.y; }
        }

        public virtual float preferredHeight
        {
            get { return m_TotalPreferredSize.y; }
        }

        public virtual float flexibleHeight
        {
            get { return m_TotalFlexibleSize.y; }
        }

        public virtual int layoutPriority
        {
            get { return 0; }
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            RectTransform self = rectTransform;
            if (self == null)
            {
                return;
            }
            for (int i = 0; i < self.childCount; i++)
            {
                RectTransform child = self.GetChild(i) as RectTransform;
                if (child == null || !child.gameObject.activeInHierarchy)
                {
                    continue;
                }
                bool ignored = false;
                foreach (Component component in child.GetComponents<Component>())
                {
                    ILayoutIgnorer ignorer = component as ILayoutIgnorer;
                    Behaviour behaviour = component as Behaviour;
                    if (ignorer != null && ignorer.ignoreLayout && (behaviour == null || behaviour.enabled))
                    {
                        ignored = true;
                        break;
                    }
                }
                if (!ignored)
                {
                    m_RectChildren.Add(child);
                }
            }
        }

        public abstract void CalculateLayoutInputVertical();

        public abstract void SetLayoutHorizontal();

        public abstract void SetLayoutVertical();

        protected float GetTotalMinSize(int axis)
        {
            return axis == 0 ? m_TotalMinSize.x : m_TotalMinSize.y;
        }

        protected float GetTotalPreferredSize(int axis)
        {
            return axis == 0 ? m_TotalPreferredSize.x : m_TotalPreferredSize.y;
        }

        protected float GetTotalFlexibleSize(int axis)
        {
            return axis == 0 ? m_TotalFlexibleSize.x : m_TotalFlexibleSize.y;
        }

        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float requiredSpace = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float availableSpace = axis == 0 ? rectTransform.rect.width : rectTransform.rect.height;
            float surplusSpace = availableSpace - requiredSpace;
            float alignmentOnAxis = GetAlignmentOnAxis(axis);
            return (axis == 0 ? padding.left : padding.top) + surplusSpace * alignmentOnAxis;
        }

        protected float GetAlignmentOnAxis(int axis)
        {
            int alignment = (int)childAlignment;
            return axis == 0 ? (alignment % 3) * 0.5f : (alignment / 3) * 0.5f;
        }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            if (axis == 0)
            {
                m_TotalMinSize.x = totalMin;
                m_TotalPreferredSize.x = totalPreferred;
                m_TotalFlexibleSize.x = totalFlexible;
            }
            else
            {
                m_TotalMinSize.y = totalMin;
                m_TotalPreferredSize.y = totalPreferred;
                m_TotalFlexibleSize.y = totalFlexible;
            }
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
        {
            if (rect == null)
            {
                return;
            }
            float size = axis == 0 ? rect.sizeDelta.x : rect.sizeDelta.y;
            SetChildAlongAxis(rect, axis, pos, size);
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null)
            {
                return;
            }

            // This stub only sets the inset and size. Unity's LayoutGroup also registers the
            // child's anchors and its position and size on that axis as driven, through a
            // DrivenRectTransformTracker.
            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
        }
    }
}
