/*
 * Splits the width of m_ParentRectTransform, less the group's spacing, between two assigned
 * RectTransforms. The left one gets m_WidthRatio of it for the image and the right one the rest,
 * and both take the height that keeps the image's height-to-width ratio. That height is also
 * written to the required LayoutElement as its preferred height, so parent layouts make room for
 * it. Sizes are recalculated when dimensions change and in the vertical input pass, and applied
 * after the base HorizontalLayoutGroup places children in each set pass. When some listed children
 * are inactive, UpdateTransformSizes works out a different split.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TelraTia.BelnoTra.Layouts.Extensions;

namespace TelraTia.BelnoTra.Layouts
{
    /// <summary>
    /// Layout components which split the container area vertically in half,
    /// then align the left and right children in each half.
    /// </summary>
    [RequireComponent(typeof(LayoutElement))]
    public class SplitLayoutGroup : HorizontalLayoutGroup
    {
        /// <summary>
        /// The share of the parent width given to the left side; UpdateTransformSizes may overwrite
        /// it at runtime.
        /// </summary>
        [Range(0f, 1f)]
        [SerializeField]
        private float m_WidthRatio = 0.75f;

        [SerializeField]
        private Image m_Image;

        [SerializeField]
        private RectTransform m_ParentRectTransform;
        [SerializeField]
        private RectTransform m_LeftTransform;

        [SerializeField]
        private RectTransform m_RightTransform;

        [SerializeField]
        private List<RectTransform> m_LeftChildren;
        [SerializeField]
        private List<RectTransform> m_RightChildren;

        /// <summary>
        /// The height-by-width ratio used when there is no image or sprite to read one from.
        /// </summary>
        [SerializeField]
        private float m_DefaultInverseRatio;

        private LayoutElement m_LayoutElement;

        private Vector2 m_ImageSize;
        private Vector2 m_RemainderSize;
        /// <summary>
        /// Read once in Awake, so a sprite assigned later does not change it.
        /// </summary>
        private float m_ImageAspectRatio;
        private float m_CurrentHeight;

        protected override void Awake()
        {
            base.Awake();

            m_ImageAspectRatio = GetNativeImageInverseAspectRatio(m_Image, m_DefaultInverseRatio);
            m_LayoutElement = GetComponent<LayoutElement>();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            RecalculateContainerSize();
        }

        public override void CalculateLayoutInputVertical()
        {
            RecalculateContainerSize();
            // Sizes are recalculated first, so the preferred height given to the LayoutElement
            // reflects the current parent width before the base pass runs.
            SetContainerPreferredHeight(m_ImageSize.y);
            base.CalculateLayoutInputVertical();
        }

        [ContextMenu("SetLayoutHorizontal")]
        public override void SetLayoutHorizontal()
        {
            base.SetLayoutHorizontal();
            // Runs after the base placement, so these sizes are the last ones written in each set
            // pass.
            UpdateTransformSizes();
        }

        [ContextMenu("SetLayoutVertical")]
        public override void SetLayoutVertical()
        {
            base.SetLayoutVertical();
            UpdateTransformSizes();
        }

        /// <summary>
        /// Attempts to get the inverse aspect (height by width) ratio from the sprite
        /// on the provided <see cref="Image"/>. If the sprite isbnull or the image isnull,
        /// returns the provided default value.
        /// </summary>
        /// <param name="image">The image containing a sprite.</param>
        /// <param name="defaultRatio">The default ratio to use in case of failure.</param>
        /// <returns>The height by width ratio of the texture rect from the sprite, or
        /// the default ratio if it is invalid.</returns>
        private static float GetNativeImageInverseAspectRatio(Image image, float defaultRatio)
        {
            float inverseRatio = defaultRatio;
            if (image != null)
            {
                Sprite sprite = image.sprite;
                if (sprite != null)
                {
                    Rect rect = sprite.textureRect;
                    // Example: a 400 by 200 texture rect gives 0.5.
                    return rect.height / rect.width;
                }
            }
            return inverseRatio;
        }

        /// <summary>
        /// Recalculates the sizes (assuming max height) of the layout container plus the
        /// nested rect transforms based on the aspect ratio of the potential held
        /// image.
        /// </summary>
        private void RecalculateContainerSize()
        {
            if (m_ParentRectTransform != null)
            {
                // Example: parent width 410 and spacing 10 leave 400. A ratio of 0.75 then gives
                // an image 300 wide, an inverse ratio of 0.5 makes it 150 tall, and the remainder
                // is 100 by 150. With no parent assigned, the previous sizes are kept.
                float parentWidth = m_ParentRectTransform.rect.width - spacing;
                float maximumImageWidth = parentWidth * m_WidthRatio;
                float imageHeight = maximumImageWidth * m_ImageAspectRatio;
                m_ImageSize = new Vector2(maximumImageWidth, imageHeight);
                m_RemainderSize = new Vector2(parentWidth - maximumImageWidth, imageHeight);
            }
        }

        /// <summary>
        /// Sets the preferred height of the container to the provided height.
        /// Does nothing if this instance does not contain a layout element.
        /// </summary>
        /// <param name="height">The preferred height of the container.</param>
        private void SetContainerPreferredHeight(float height)
        {
            if (m_LayoutElement != null)
            {
                m_LayoutElement.preferredHeight = height;
            }
        }

        /// <summary>
        /// Updates the rect transforms assigned to this instance with the proper size
        /// based on the assigned aspect ratio and the current rect transform width.
        /// </summary>
        private void UpdateTransformSizes()
        {
            int leftActiveChildrenCount = GetActiveChildrenCount(m_LeftChildren);
            int rightActiveChildrenCount = GetActiveChildrenCount(m_RightChildren);

            bool isLeftSizeZero = leftActiveChildrenCount == 0;
            bool isRightSizeZero = rightActiveChildrenCount == 0;
            Vector2 leftSize = Vector2.zero;
            Vector2 rightSize = Vector2.zero;

            // An empty list counts as fully active here, because both of its counts are zero.
            if (m_LeftChildren.Count == leftActiveChildrenCount && m_RightChildren.Count == rightActiveChildrenCount)
            {
                // Show all elements.
                leftSize = m_ImageSize;
                rightSize = m_RemainderSize;
            }
            else
            {
                if (isLeftSizeZero)
                {
                    // With one side empty, the ratio is recomputed from the other side's active
                    // and listed counts. It is stored back in m_WidthRatio, which later
                    // RecalculateContainerSize calls also use.
                    m_WidthRatio = (1f / m_RightChildren.Count) * rightActiveChildrenCount;
                }
                else if (isRightSizeZero)
                {
                    m_WidthRatio = (1f / m_LeftChildren.Count) * leftActiveChildrenCount;
                }

                // This path reads m_ParentRectTransform without a null check, so it must be
                // assigned whenever some listed child is inactive.
                float parentWidth = m_ParentRectTransform.rect.width - spacing;
                float maximumImageWidth = parentWidth * m_WidthRatio;
                float imageHeight = maximumImageWidth * m_ImageAspectRatio;
                leftSize.y = imageHeight;
                rightSize.y = imageHeight;

                if (!isLeftSizeZero)
                {
                    // A side on its own takes the parent's full width with no spacing removed,
                    // while an empty side keeps width 0 but still gets the shared height. When
                    // both sides have active children, the widths match the normal split.
                    leftSize.x = isRightSizeZero ? m_ParentRectTransform.rect.width : maximumImageWidth;
                }

                if (!isRightSizeZero)
                {
                    rightSize.x = isLeftSizeZero ? m_ParentRectTransform.rect.width : parentWidth - maximumImageWidth;
                }
            }

            if (m_LeftTransform != null)
            {
                m_LeftTransform.SetSize(leftSize);
            }

            if (m_RightTransform != null)
            {
                m_RightTransform.SetSize(rightSize);
            }
        }

        /// <summary>
        /// Gets the number of active children from the provided collection of rect transforms.
        /// </summary>
        /// <param name="children">The collection of children.</param>
        /// <returns>The number of children which are active.</returns>
        private int GetActiveChildrenCount(List<RectTransform> children)
        {
            int activeCount = 0;
            for (int i = 0; i < children.Count; ++i)
            {
                // Counts entries for which GameObjectPre4Support.GetActivePre4 is true; every
                // entry must be non-null.
                if (GameObjectPre4Support.GetActivePre4(children[i].gameObject))
                {
                    activeCount++;
                }
            }
            return activeCount;
        }
    }
}
