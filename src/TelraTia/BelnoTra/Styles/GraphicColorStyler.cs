/*
 * Sets one Graphic's colour from a theme colour chosen in the Inspector whenever a style is
 * assigned. GetColor maps the enum to the style's neutral, primary or text colour, or to the
 * inverse of one of them, and SetStyle writes the result to the target.
 */
using UnityEngine;
using UnityEngine.UI;
using TelraTia.BelnoTra.Extensions;

namespace TelraTia.BelnoTra.Styles
{
    public class GraphicColorStyler : MonoBehaviour, IBUIStylable<BUIStyleResource>
    {
        private enum eColorType
        {
            DEFAULT          = 0,
            NEUTRAL          = 1,
            NEUTRAL_INVERTED = 2,
            PRIMARY          = 3,
            PRIMARY_INVERTED = 4,
            TEXT             = 5,
            TEXT_INVERTED    = 6
        }
        [SerializeField]
        [Tooltip("The target Graphic Component.")]
        private Graphic m_Target;

        [SerializeField]
        [Tooltip("The desired color type.")]
        private eColorType m_ColorType = eColorType.DEFAULT;

        public BUIStyleResource Style { set { SetStyle(value); } }

        /// <summary>
        /// DEFAULT falls through to TEXT. The nullable stays empty only for a value with no case,
        /// such as an integer like 7 cast to the enum, and then TextColor is returned.
        /// </summary>
        private static Color GetColor(BUIStyleResource style, eColorType type)
        {
            Color32? color = null;

            if(style != null)
            {
                switch(type)
                {
                    case eColorType.NEUTRAL:     color = style.NeutralColor; break;
                    // Inverted variants are computed from the style at call time, so they follow
                    // later theme edits once Style is assigned again.
                    case eColorType.NEUTRAL_INVERTED: color = style.NeutralColor.Invert(); break;
                    case eColorType.PRIMARY:     color = style.PrimaryColor; break;
                    case eColorType.PRIMARY_INVERTED: color = style.PrimaryColor.Invert(); break;
                    case eColorType.DEFAULT:
                    case eColorType.TEXT:        color = style.TextColor; break;
                    case eColorType.TEXT_INVERTED:    color = style.TextColor.Invert(); break;
                }
            }
            return color != null ? (Color)color : style.TextColor;
        }

        /// <summary>
        /// A null target is ignored, so an unassigned m_Target leaves nothing changed.
        /// </summary>
        private static void SetColor(Graphic graphic, Color color)
        {
            if(graphic != null)
            {
                graphic.color = color;
            }
        }

        private void SetStyle(BUIStyleResource style)
        {
            if(style != null)
            {
                Color color = GetColor(style, m_ColorType);
                SetColor(m_Target, color);
            }
        }
    }
}
