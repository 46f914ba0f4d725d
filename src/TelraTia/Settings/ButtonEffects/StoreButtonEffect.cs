/*
 * Colors a store button's images and texts to follow its press and selection state, using a style
 * resource. SetStyle stores the style and picks the active mask, either a platform override or the
 * default. It then copies the style's button and text color blocks only where the mask allows, and
 * reapplies normal colors. The image and text lists are empty until SetGraphics collects them from
 * the anchor transforms, so color changes made before that call affect nothing. Button events then
 * cross-fade those graphics between the normal, pressed and highlighted entries of the two color
 * blocks.
 */
using System.Collections.Generic;
using TelraTia.BelnoTra;
using TelraTia.BelnoTra.Styles;
using TelraTia.BelnoTra.Utilities;
using TelraTia.Utilities.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.Settings.ButtonEffects
{
    /// <summary>
    /// A button effect that contains settings for a store button.
    /// These settings can be used to customize how the store buttons
    /// appear.
    /// Intended to be used with a BUIButton.
    /// </summary>
    public class StoreButtonEffect : BUIButtonEffect, IBUIStylable<BUIStyleResource>
    {
        #region Private Serialized Fields
        /// <summary>
        /// Replaced by SetStyle; a null style passed there leaves the previous value.
        /// </summary>
        [SerializeField]
        private BUIStyleResource m_Style;

        /// <summary>
        /// Each anchor contributes at most one BUIImage, found in its own object or children, when
        /// SetGraphics runs; the text anchors work the same way for BUIText.
        /// </summary>
        [SerializeField]
        private List<Transform> m_StoreGraphicAnchors;

        [SerializeField]
        private List<Transform> m_StoreTextAnchors;
        #endregion

        #region Protected Serialized Fields
        /// <summary>
        /// Fallback mask used when the target platform has no entry in the platform dictionary;
        /// FormerlySerializedAs keeps values saved under the old field name.
        /// </summary>
        [Header("Style Settings")]
        [SerializeField]
        [Bitmask(typeof(BUIStyleResource.eStyleMask))]
        [UnityEngine.Serialization.FormerlySerializedAs("m_StyleMask")]
        protected BUIStyleResource.eStyleMask m_DefaultStyleMask = BUIStyleResource.eStyleMask.Default;

        /// <summary>
        /// <c>PlatformStyleMaskDictionary</c> Serializable Dictionary
        /// </summary>
        /// <description>Define the Style bit masks a specific RuntimePlatform</description>
        [SerializeField]
        protected PlatformStyleMaskDictionary m_PlatformSpecificStyleMasks = new PlatformStyleMaskDictionary();
        #endregion

        #region Protected Fields
        /// <summary>
        /// Recomputed on every SetStyle call; it decides whether the style's button and text colors
        /// are copied.
        /// </summary>
        protected BUIStyleResource.eStyleMask m_ActiveStyleMask = BUIStyleResource.eStyleMask.Default;
        #endregion

        #region Private Fields
        /// <summary>
        /// Filled only by SetGraphics, which replaces each list with a new one.
        /// </summary>
        private List<BUIImage> m_StoreGraphics = new List<BUIImage>();
        private List<BUIText> m_StoreTexts = new List<BUIText>();

        /// <summary>
        /// Start as Unity's default color block. A part the active mask excludes keeps whatever it
        /// held before, so a later style with a narrower mask keeps colors copied from an earlier
        /// style.
        /// </summary>
        private ColorBlock m_ButtonColors = ColorBlock.defaultColorBlock;
        private ColorBlock m_TextColors = ColorBlock.defaultColorBlock;
        #endregion

        #region Public Properties
        /// <summary>
        /// Style for the store button.
        /// </summary>
        public BUIStyleResource Style
        {
            set { SetStyle(value); }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Sets the style for the store button.
        /// </summary>
        public void SetStyle(BUIStyleResource style)
        {
            // A null style is ignored: no field changes and no colors are reapplied.
            if(style != null)
            {
                m_Style = style;
                SetActiveStyleMask();

                // Process Button Coloring
                if(BUIStyleResource.ShouldStyleBackground(m_ActiveStyleMask))
                {
                    m_ButtonColors = m_Style.ButtonColors;
                }

                // Process Text Coloring
                if(BUIStyleResource.ShouldStyleText(m_ActiveStyleMask))
                {
                    m_TextColors = m_Style.ButtonTextColors;
                }

                // NOTE: Colors are called
                // here in anticipation that something
                // else might have changed the button color states.
                SetNormalColors();
            }
        }

        /// <summary>
        /// Sets the graphics.
        /// </summary>
        public void SetGraphics()
        {
            // Rebuilds both lists from the current anchors, so graphics added under the anchors
            // later are picked up only by another call.
            SetStoreGraphics();
            SetStoreText();
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Deselect and release return to normal colors, press uses pressed and select uses
        /// highlighted; the base handler runs first each time.
        /// </summary>
        protected override void OnButtonDeselected(IBUIButton button)
        {
            base.OnButtonDeselected(button);
            SetNormalColors();
        }

        protected override void OnButtonPressed(IBUIButton button)
        {
            base.OnButtonPressed(button);
            SetPressedColors();
        }

        protected override void OnButtonReleased(IBUIButton button)
        {
            base.OnButtonReleased(button);
            SetNormalColors();
        }

        protected override void OnButtonSelected(IBUIButton button)
        {
            base.OnButtonSelected(button);
            SetHighlightedColors();
        }

        protected void SetDisabledColors()
        {
            SetStoreGraphicsColor(m_ButtonColors.disabledColor);
            SetStoreTextColor(m_TextColors.disabledColor);
        }

        protected void SetHighlightedColors()
        {
            SetStoreGraphicsColor(m_ButtonColors.highlightedColor);
            SetStoreTextColor(m_TextColors.highlightedColor);
        }

        protected void SetNormalColors()
        {
            SetStoreGraphicsColor(m_ButtonColors.normalColor);
            SetStoreTextColor(m_TextColors.normalColor);
        }

        protected void SetPressedColors()
        {
            SetStoreGraphicsColor(m_ButtonColors.pressedColor);
            SetStoreTextColor(m_TextColors.pressedColor);
        }

        protected void SetStoreGraphicsColor(Color color)
        {
            // Images fade over the button block's duration and texts over the text block's own, so
            // the two can fade at different speeds. The cross-fade ignores time scale and includes
            // alpha.
            float duration = m_ButtonColors.fadeDuration;

            for (int i = 0; i < m_StoreGraphics.Count; i++)
            {
                // Null entries, including components destroyed after collection, are skipped.
                if (m_StoreGraphics[i] != null)
                {
                    ((Graphic)m_StoreGraphics[i]).CrossFadeColor(color, duration, true, true);
                }
            }
        }

        protected void SetStoreTextColor(Color color)
        {
            float duration = m_TextColors.fadeDuration;

            for (int i = 0; i < m_StoreTexts.Count; i++)
            {
                if (m_StoreTexts[i] != null)
                {
                    ((Graphic)m_StoreTexts[i]).CrossFadeColor(color, duration, true, true);
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Null anchors and anchors with no T on themselves or their active children are skipped,
        /// and a null list gives an empty result. For example, anchors A, null, B where only B has
        /// a match give a one-entry list.
        /// </summary>
        private static List<T> GetGraphics<T>(IList<Transform> graphicAnchors)
        {
            var results = new List<T>();

            if (graphicAnchors != null)
            {
                for (int i = 0; i < graphicAnchors.Count; i++)
                {
                    var anchor = graphicAnchors[i];

                    if (anchor != null)
                    {
                        var graphic = anchor.GetComponentInChildren<T>();

                        if (graphic != null)
                        {
                            results.Add(graphic);
                        }
                    }
                }
            }

            return results;
        }

        private void SetStoreGraphics()
        {
            m_StoreGraphics = GetGraphics<BUIImage>(m_StoreGraphicAnchors);
        }

        private void SetStoreText()
        {
            m_StoreTexts = GetGraphics<BUIText>(m_StoreTextAnchors);
        }

        /// <summary>
        /// If the dictionary has no entry for the current target platform, even when it holds
        /// entries for other platforms, the default mask applies.
        /// </summary>
        private void SetActiveStyleMask()
        {
            var platform = PlatformUtility.GetTargetPlatform();

            // Check for platform specific overrides
            if (m_PlatformSpecificStyleMasks.ContainsKey(platform))
            {
                m_ActiveStyleMask = m_PlatformSpecificStyleMasks[platform];
            }
            else
            {
                m_ActiveStyleMask = m_DefaultStyleMask;
            }
        }
        #endregion
    }
}
