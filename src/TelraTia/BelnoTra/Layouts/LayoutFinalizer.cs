/*
 * Freezes a layout once it has been computed. While enabled, it listens to the LayoutCompleted
 * event of a CanvasElementEvents on the same object, and then switches off the layout component
 * types chosen in the mask. m_IncludeSelf and m_IncludeChildren decide whether this object, its
 * children or both are affected. The same step can also be run by hand from the component's
 * context menu.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using TelraTia.BelnoTra.Extensions;
using TelraTia.BelnoTra.Utilities;
using TelraTia.Utilities.Attributes;

namespace TelraTia.BelnoTra.Layouts
{
    /// <summary>
    /// Disables specific layout components from modifying layout after final layout has finished.
    /// </summary>
    public partial class LayoutFinalizer : UIBehaviour
    {
        /// <summary>
        /// Specific layout components that can be disabled.
        /// </summary>
        [Flags]
        public enum eComponentMask
        {
            /// <summary>
            /// All bits up to 30 are set, so every defined flag tests as present.
            /// </summary>
            Default = int.MaxValue,
            AspectRatioFitter = 1 << 0,
            CanvasScalar = 1 << 1,
            ContentSizeFitter = 1 << 2,
            LayoutElement = 1 << 3,
            LayoutGroup = 1 << 4,
        }

        /// <summary>
        /// A mask which determines which layout elements should be disabled.
        /// </summary>
        [SerializeField]
        [Tooltip("A mask which determines which layout elements should be disabled.")]
        [Bitmask(typeof(eComponentMask))]
        private eComponentMask m_ComponentsMask = eComponentMask.Default;

        /// <summary>
        /// If true, layout components on child GameObjects will be disabled.
        /// </summary>
        [SerializeField]
        [Tooltip("If true, layout components on child GameObjects will be disabled.")]
        private bool m_IncludeChildren;

        /// <summary>
        /// If true, this layout components on this GameObject will be disabled.
        /// </summary>
        [SerializeField]
        [Tooltip("If true, this layout components on this GameObject will be disabled.")]
        private bool m_IncludeSelf = true;

        /// <summary>
        /// The navigation layout which should be updated once layout is finalized.
        /// </summary>
        [SerializeField]
        [Tooltip("The navigation layout which should be updated once layout is finalized.")]
        private NavigationLayout m_NavigationLayout;

        /// <summary>
        /// Local event wrapper.
        /// </summary>
        private CanvasElementEvents m_CanvasElementEvents;

        protected override void Awake()
        {
            base.Awake();

            // Created here if missing, so the event source exists before OnEnable subscribes; on
            // an active object Awake runs before OnEnable.
            m_CanvasElementEvents = gameObject.GetOrAddComponent<CanvasElementEvents>();
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (m_CanvasElementEvents != null)
            {
                // Unsubscribing on disable keeps a disabled finalizer from acting, and prevents a
                // second subscription when it is enabled again.
                m_CanvasElementEvents.LayoutCompleted -= FinalizeLayout;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (m_CanvasElementEvents != null)
            {
                m_CanvasElementEvents.LayoutCompleted += FinalizeLayout;
            }
        }

        /// <summary>
        /// Helper method to determine if a flag is set in a flagged mask.
        /// </summary>
        /// <param name="mask">The flagged mask to test.</param>
        /// <param name="flag">The test flag.</param>
        /// <returns>True if the flag is found in the mask.</returns>
        private static bool IsFlagSet(eComponentMask mask, eComponentMask flag)
        {
            // Every bit of flag must be in mask. Example: LayoutElement | LayoutGroup is 8 | 16 =
            // 24, and 24 & 4 is 0, so ContentSizeFitter is left alone.
            return (mask & flag) == flag;
        }

        /// <summary>
        /// Performs the appropriate actions to disable layout modification.
        /// </summary>
        [ContextMenu("Finalize Layout")]
        private void FinalizeLayout()
        {
            if (IsFlagSet(m_ComponentsMask, eComponentMask.AspectRatioFitter))
            {
                // Each selected type goes to SetBehavioursEnabled with false plus the self and
                // children flags; types whose bit is clear are not passed on.
                SetBehavioursEnabled<AspectRatioFitter>(gameObject, false, m_IncludeChildren, m_IncludeSelf);
            }

            if (IsFlagSet(m_ComponentsMask, eComponentMask.CanvasScalar))
            {
                SetBehavioursEnabled<CanvasScaler>(gameObject, false, m_IncludeChildren, m_IncludeSelf);
            }

            if (IsFlagSet(m_ComponentsMask, eComponentMask.ContentSizeFitter))
            {
                SetBehavioursEnabled<ContentSizeFitter>(gameObject, false, m_IncludeChildren, m_IncludeSelf);
            }

            if (IsFlagSet(m_ComponentsMask, eComponentMask.LayoutElement))
            {
                SetBehavioursEnabled<LayoutElement>(gameObject, false, m_IncludeChildren, m_IncludeSelf);
            }

            if (IsFlagSet(m_ComponentsMask, eComponentMask.LayoutGroup))
            {
                // LayoutGroup is the base type, so FlowLayoutGroup and SplitLayoutGroup in this
                // document are of it too.
                SetBehavioursEnabled<LayoutGroup>(gameObject, false, m_IncludeChildren, m_IncludeSelf);
            }
        }
    }
}
