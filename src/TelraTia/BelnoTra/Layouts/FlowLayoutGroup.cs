/*
 * Lays out children in rows like wrapped text. Each child takes its preferred width, capped at the
 * inner width, and a child that would overflow the current row starts a new row below. SetLayout
 * runs the same walk three times per rebuild. The first run measures the total height, which is
 * reported as the group's height and kept in m_LayoutHeight; the other two runs place children
 * along one axis each. LayoutRow aligns each finished row horizontally and its children vertically
 * within the row, and m_RowList carries the row between the two methods.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.BelnoTra.Layouts
{
    /// <summary>
    /// Layout components which can adjust to align elements depending on size.
    /// </summary>
    [AddComponentMenu("Layout/BelnoTra/Flow Layout Group")]
    public class FlowLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// x is the gap between children in a row, y the gap between rows.
        /// </summary>
        [SerializeField]
        private Vector2 m_Spacing;

        /// <summary>
        /// When set and widths are not forced, the leftover row width is shared out as extra gaps
        /// so the row spans the full width.
        /// </summary>
        [SerializeField]
        private bool m_ExpandHorizontalSpacing;

        /// <summary>
        /// Whether to force the children to have an equal width.
        /// </summary>
        [SerializeField]
        private bool m_ChildForceExpandWidth;

        /// <summary>
        /// Whether to force the children to have an equal height.
        /// </summary>
        [SerializeField]
        private bool m_ChildForceExpandHeight;

        /// <summary>
        /// Gets whether the child elements of this group are aligned by their center.
        /// </summary>
        private bool IsCenterAligned =>
                childAlignment == TextAnchor.LowerCenter ||
                childAlignment == TextAnchor.MiddleCenter ||
                childAlignment == TextAnchor.UpperCenter;

        /// <summary>
        /// Gets whether the child elements of this group are aligned by their bottom.
        /// </summary>
        private bool IsLowerAligned =>
                childAlignment == TextAnchor.LowerLeft ||
                childAlignment == TextAnchor.LowerRight ||
                childAlignment == TextAnchor.LowerCenter;

        /// <summary>
        /// Gets whether the child elements of this group are aligned by their middle.
        /// </summary>
        private bool IsMiddleAligned =>
                childAlignment == TextAnchor.MiddleLeft ||
                childAlignment == TextAnchor.MiddleRight ||
                childAlignment == TextAnchor.MiddleCenter;

        /// <summary>
        /// Gets whether the child elements of this group are aligned to the right.
        /// </summary>
        private bool IsRightAligned =>
                childAlignment == TextAnchor.LowerRight ||
                childAlignment == TextAnchor.MiddleRight ||
                childAlignment == TextAnchor.UpperRight;

        /// <summary>
        /// The total content height from the last vertical input pass; only the middle-alignment
        /// offset reads it.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private float m_LayoutHeight;

        /// <summary>
        /// The children of the row being built; emptied after each row and at the end of every
        /// pass.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private List<RectTransform> m_RowList = new List<RectTransform>();

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();

            // The widest single child's minimum width plus horizontal padding is the narrowest the
            // group can be while every child still fits on a row. Preferred and flexible widths
            // are passed as -1.
            float minWidth = GetMaxMinChildWidth() + padding.left + padding.right;

            SetLayoutInputForAxis(minWidth, -1, -1, 0);
        }

        public override void CalculateLayoutInputVertical()
        {
            RectTransform.Axis axis = RectTransform.Axis.Vertical;

            float width = rectTransform.rect.width;
            // A measuring pass that moves no child; its result is kept for SetLayoutVertical,
            // which Unity's layout rebuild runs after this.
            m_LayoutHeight = SetLayout(width, axis, true);
        }

        public override void SetLayoutHorizontal()
        {
            RectTransform.Axis axis = RectTransform.Axis.Horizontal;

            float width = rectTransform.rect.width;
            // Each set pass repeats the full row walk, but SetChildAlongAxis changes only this
            // axis: the horizontal pass sets x and width, the vertical pass y and height.
            SetLayout(width, axis, false);
        }

        public override void SetLayoutVertical()
        {
            RectTransform.Axis axis = RectTransform.Axis.Vertical;

            float width = rectTransform.rect.width;
            SetLayout(width, axis, false);
        }

        private float CalculateRowVerticalOffset(float groupHeight, float yOffset, float currentRowHeight)
        {
            float newYOffset = yOffset;
            if (IsLowerAligned)
            {
                // Lower-aligned rows are stacked with yOffset counted from the bottom, so it is
                // turned into a distance from the top. Example: group height 200, yOffset 5 and
                // row height 30 give 165, which leaves the row 5 above the bottom.
                newYOffset = groupHeight - yOffset - currentRowHeight;
            }
            else if (IsMiddleAligned)
            {
                // Shifts every row by half the spare height; with group height 200 and measured
                // content 90, rows move down by 55.
                newYOffset += groupHeight * 0.5f - m_LayoutHeight * 0.5f;
            }
            return newYOffset;
        }

        private float GetMaxMinChildWidth()
        {
            float maxMinWidth = 0f;
            for (int index = 0; index < rectChildren.Count; ++index)
            {
                RectTransform child = rectChildren[index];
                float minWidth = LayoutUtility.GetMinWidth(child);
                maxMinWidth = Mathf.Max(maxMinWidth, minWidth);
            }
            return maxMinWidth;
        }

        private void LayoutRow(IList<RectTransform> contents, float rowWidth, float rowHeight, float maxWidth, float xOffset, float yOffset, RectTransform.Axis axis)
        {
            float xPos = xOffset;

            if (!m_ChildForceExpandWidth && IsCenterAligned)
            {
                // Center alignment splits the free row width between both sides and right
                // alignment puts all of it on the left. Forced widths fill the row, so no offset
                // applies then.
                xPos += (maxWidth - rowWidth) * 0.5f;
            }
            else if (!m_ChildForceExpandWidth && IsRightAligned)
            {
                xPos += maxWidth - rowWidth;
            }

            float extraWidth = 0;
            float extraHorizontalSpacing = 0;

            if (m_ChildForceExpandWidth)
            {
                // Example: maxWidth 200, rowWidth 170 and two children give each child 15 extra
                // width.
                extraWidth = (maxWidth - rowWidth) / m_RowList.Count;
            }
            else if (m_ExpandHorizontalSpacing)
            {
                extraHorizontalSpacing = (maxWidth - rowWidth) / (m_RowList.Count - 1);
                
                if (m_RowList.Count > 1)
                {
                    if (IsCenterAligned)
                    {
                        // Undoes the alignment offset so an evenly spaced row starts at the left
                        // padding. Example: a free width of 30 over three children makes gaps of
                        // 15, and the centre shift of 15 is taken back by 15 × 0.5 × 2.
                        xPos -= extraHorizontalSpacing * 0.5f * (m_RowList.Count - 1);
                    }
                    else if (IsRightAligned)
                    {
                        xPos -= extraHorizontalSpacing * (m_RowList.Count - 1);
                    }
                }
            }

            for (int index = 0; index < m_RowList.Count; ++index)
            {
                // Rows of a lower-aligned group were collected in reverse child order, so reading
                // each row backwards restores left-to-right child order.
                int rowIndex = IsLowerAligned ? m_RowList.Count - 1 - index : index;
                RectTransform rowChild = m_RowList[rowIndex];
                float rowChildWidth = LayoutUtility.GetPreferredSize(rowChild, 0) + extraWidth;
                float rowChildHeight = LayoutUtility.GetPreferredSize(rowChild, 1);

                if (m_ChildForceExpandHeight)
                {
                    rowChildHeight = rowHeight;
                }

                rowChildWidth = Mathf.Min(rowChildWidth, maxWidth);

                float yPos = yOffset;
                if (IsMiddleAligned)
                {
                    // Within a row, each child sits at the top, middle or bottom of the row
                    // height, according to the alignment.
                    yPos += (rowHeight - rowChildHeight) * 0.5f;
                }
                else if (IsLowerAligned)
                {
                    yPos += rowHeight - rowChildHeight;
                }

                if (m_ExpandHorizontalSpacing && index > 0)
                {
                    xPos += extraHorizontalSpacing;
                }

                switch (axis)
                {
                    case RectTransform.Axis.Horizontal:
                        SetChildAlongAxis(rowChild, (int)axis, xPos, rowChildWidth);
                        break;

                    case RectTransform.Axis.Vertical:
                        SetChildAlongAxis(rowChild, (int)axis, yPos, rowChildHeight);
                        break;
                }

                if (index < m_RowList.Count - 1)
                {
                    xPos += rowChildWidth + m_Spacing.x;
                }
            }
        }

        private float SetLayout(float width, RectTransform.Axis axis, bool layoutInput)
        {
            float rowWidth = 0;
            float rowHeight = 0;

            // maxWidth holds the group's height and is passed to CalculateRowVerticalOffset as
            // groupHeight.
            float maxWidth = rectTransform.rect.height;

            float groupWidth = rectTransform.rect.width - padding.left - padding.right;
            float yOffset = IsLowerAligned ? padding.bottom : padding.top;

            for (int index = 0; index < rectChildren.Count; ++index)
            {
                // A lower-aligned group walks its children from the last one, building rows from
                // the bottom up.
                int childIndex = IsLowerAligned ? rectChildren.Count - 1 - index : index;
                RectTransform child = rectChildren[childIndex];
                
                float childWidth = LayoutUtility.GetPreferredSize(child, 0);
                float childHeight = LayoutUtility.GetPreferredSize(child, 1);
                childWidth = Mathf.Min(childWidth, groupWidth);
            
                // The test includes the spacing already added after the previous child. Example:
                // inner width 200, spacing 10 and three children 80 wide: after two children
                // rowWidth is 180, and the third would make 260. That row then closes with width
                // 170, and the third child starts a new row. A child is capped at the inner width,
                // so a row is never closed while empty.
                if (rowWidth + childWidth > groupWidth)
                {
                    rowWidth -= m_Spacing.x;
                    if (!layoutInput)
                    {
                        float yRowOffset = CalculateRowVerticalOffset(maxWidth, yOffset, rowHeight);
                        LayoutRow(m_RowList, rowWidth, rowHeight, groupWidth, padding.left, yRowOffset, axis);
                    }

                    m_RowList.Clear();
                    yOffset += rowHeight;
                    yOffset += m_Spacing.y;

                    rowHeight = 0;
                    rowWidth = 0;
                }

                rowWidth += childWidth;

                m_RowList.Add(child);

                if (childHeight > rowHeight)
                {
                    rowHeight = childHeight;
                }

                if (index < rectChildren.Count - 1)
                {
                    rowWidth += m_Spacing.x;
                }
            }

            if (!layoutInput)
            {
                float yRowOffset = CalculateRowVerticalOffset(maxWidth, yOffset, rowHeight);
                //Layout leftover row.
                rowWidth -= m_Spacing.x;
                float expandedWidth = groupWidth - (m_RowList.Count > 1 ? m_Spacing.x : 0);
                LayoutRow(m_RowList, rowWidth, rowHeight, expandedWidth, padding.left, yRowOffset, axis);
            }

            m_RowList.Clear();
            yOffset += rowHeight;
            // Example of the measured height: top and bottom padding 5, rows 30 and 40 tall and
            // row spacing 10 give 5 + 30 + 10 + 40 + 5 = 90. With no children it is the vertical
            // padding alone.
            yOffset += IsLowerAligned ? padding.top : padding.bottom;

            if (layoutInput && axis == RectTransform.Axis.Vertical)
            {
                // Only the measuring vertical pass reports the height, as both minimum and
                // preferred.
                SetLayoutInputForAxis(yOffset, yOffset, -1, (int)axis);
            }

            return yOffset;
        }
    }
}
