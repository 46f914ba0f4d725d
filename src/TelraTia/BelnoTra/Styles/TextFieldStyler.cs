/*
 * When a style is assigned, paints the background with the theme's neutral colour and the text
 * with its text colour; a null style or unassigned graphic is skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using TelraTia.BelnoTra.Styles;

namespace TelraTia.BelnoTra.Styles
{
    public class TextFieldStyler : MonoBehaviour, IBUIStylable<BUIStyleResource>
    {
        [SerializeField] private BUIImage m_Background;
        [SerializeField] private BUIText m_Text;

        public BUIStyleResource Style { set { SetStyle(value); } }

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
                SetColor(m_Background, style.NeutralColor);
                SetColor(m_Text, style.TextColor);
            }
        }
    }
}
