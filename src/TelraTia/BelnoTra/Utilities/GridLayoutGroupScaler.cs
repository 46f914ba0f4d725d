/*
 * Resizes the cells of a fixed-column GridLayoutGroup on the same object so that its columns fill
 * the width of a chosen parent RectTransform; it runs in edit mode as well. Cells stay square, and
 * spacing is scaled by the same ratio the cell width changed from its captured starting size.
 * OnEnable captures the starting cell size and spacing, each dimension change of this
 * RectTransform recomputes them, and OnDisable writes the captured values back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TelraTia.BelnoTra.Utilities
{
    [ExecuteInEditMode]
    public class GridLayoutGroupScaler : UIBehaviour
    {
        [SerializeField]
        private RectTransform m_ParentRectTransform;

        [SerializeField]
        [HideInInspector]
        private GridLayoutGroup m_LayoutGroup;

        [SerializeField]
        [HideInInspector]
        private Vector2 m_InitialCellSize = Vector2.zero;

        [SerializeField]
        [HideInInspector]
        private Vector2 m_InitialSpacing = Vector2.zero;


        protected override void Awake()
        {
            base.Awake();
            m_LayoutGroup = GetComponent<GridLayoutGroup>();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            RestoreInitialValues();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            BackupInitialValues();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            UpdateCellSize();
        }

        private void BackupInitialValues()
        {
            if (m_LayoutGroup != null)
            {
                // Zero marks a value not yet captured. The serialized captures survive reloads, so
                // later enables keep the first capture, while a grid whose real value is zero is
                // read again on each enable.
                if (m_InitialCellSize == Vector2.zero)
                {
                    m_InitialCellSize = m_LayoutGroup.cellSize;
                }

                if (m_InitialSpacing == Vector2.zero)
                {
                    m_InitialSpacing = m_LayoutGroup.spacing;
                }
            }
        }

        private void RestoreInitialValues()
        {
            if (m_LayoutGroup != null)
            {
                m_LayoutGroup.cellSize = m_InitialCellSize;
                m_LayoutGroup.spacing = m_InitialSpacing;
            }
        }

        private void UpdateCellSize()
        {
            if (m_LayoutGroup != null && m_ParentRectTransform != null)
            {
                // Other constraint modes leave the grid untouched.
                if (m_LayoutGroup.constraint == GridLayoutGroup.Constraint.FixedColumnCount)
                {
                    var columns = m_LayoutGroup.constraintCount;
                    if (columns > 0)
                    {
                        var parentRectSize = m_ParentRectTransform.rect;
                        // The spacing read here is the one left by the previous call, before this
                        // call rescales it.
                        var cellSpacing = m_LayoutGroup.spacing;

                        var width = parentRectSize.width;
                        // Example: a width of 300, 3 columns and spacing 15 give a padding of 10
                        // and a side of 90, so 3 × 90 + 2 × 15 fills the 300 exactly.
                        var padding = ((columns - 1) * cellSpacing.x) / (float)columns;
                        var cellSide = (width / (float)columns) - padding;

                        var cellSize = Vector2.one * (cellSide);
                        m_LayoutGroup.cellSize = cellSize;

                        // The guard skips rescaling the spacing when no initial cell width was
                        // captured, which avoids dividing by zero.
                        if (m_InitialCellSize.x > 0)
                        {
                            // Continuing the example, an initial cell of 100 and spacing of 15
                            // give a ratio of 0.9, so the spacing becomes 13.5.
                            var ratio = cellSize.x / m_InitialCellSize.x;
                            m_LayoutGroup.spacing = m_InitialSpacing * ratio;
                        }
                    }
                }
            }
        }
    }
}
