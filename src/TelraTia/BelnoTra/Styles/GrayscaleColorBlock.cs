/*
 * Serializable value type that holds the base, highlight and outline colours for the grayscale
 * materials; its default block is all white.
 */
using System;
using UnityEngine;

namespace TelraTia.BelnoTra.Styles
{
    [Serializable]
    public struct GrayscaleColorBlock
    {
        /// <summary>
        /// As a struct, DefaultColorBlock hands out copies, so changing one never alters this
        /// shared default.
        /// </summary>
        private static readonly GrayscaleColorBlock DEFAULT_COLOR_BLOCK = new GrayscaleColorBlock(Color.white, Color.white, Color.white);

        [SerializeField] private Color32 m_BaseColor;
        [SerializeField] private Color32 m_HighlightColor;
        [SerializeField] private Color32 m_OutlineColor;

        /// <summary>
        /// Takes Color but stores Color32, so each channel is clamped and quantised to a byte, e.g.
        /// 1.0 becomes 255 and values above 1 also become 255.
        /// </summary>
        public GrayscaleColorBlock(Color baseColor, Color highlightColor, Color outlineColor)
        {
            m_BaseColor        = baseColor;
            m_HighlightColor   = highlightColor;
            m_OutlineColor     = outlineColor;
        }

        public static GrayscaleColorBlock DefaultColorBlock { get { return DEFAULT_COLOR_BLOCK; } }
        public Color32 BaseColor { get { return m_BaseColor; } set { m_BaseColor = value; } }
        public Color32 HighlightColor { get { return m_HighlightColor; } set { m_HighlightColor = value; } }
        public Color32 OutlineColor { get { return m_OutlineColor; } set { m_OutlineColor = value; } }
    }
}
