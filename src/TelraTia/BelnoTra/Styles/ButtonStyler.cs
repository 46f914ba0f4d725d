/*
 * Applies a BUIStyleResource to one BUIButton when Style is assigned. The button's ActiveStyleMask
 * decides what is applied. The Background bit sets both the background and the foreground colour
 * blocks, each further gated by this component's own toggle. The SoundEffects bit fills the
 * button's SoundButtonEffect clips, but only the empty ones.
 */
using UnityEngine;
using UnityEngine.UI;
using TelraTia.BelnoTra.Styles;

namespace TelraTia.BelnoTra.Styles
{
    public class ButtonStyler : MonoBehaviour, IBUIStylable<BUIStyleResource>
    {
        [SerializeField]
        [Tooltip("The BUIButton to be styled.")]
        private BUIButton m_Button;

        [SerializeField]
        [Tooltip("Indicates whether or not the background should be styled.")]
        private bool m_IsBackgroundStyled = true;
        [SerializeField]
        [Tooltip("Indicates whether or not the foreground should be styled.")]
        private bool m_IsForegroundStyled = true;

        /// <summary>
        /// Write-only; each assignment restyles at once, and a null style or an unassigned button
        /// makes it do nothing.
        /// </summary>
        public BUIStyleResource Style { set { SetStyle(value); } }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, so it picks up a
        /// BUIButton on the same object.
        /// </summary>
        private void Reset()
        {
            m_Button = GetComponent<BUIButton>();
        }

        private void SetStyle(BUIStyleResource style)
        {
            if(m_Button != null && style != null)
            {
                var activeStyleMask = m_Button.ActiveStyleMask;

                // Foreground text colours also follow the Background bit; this method never reads
                // the mask's Text bit.
                if(BUIStyleResource.ShouldStyleBackground(activeStyleMask))
                {
                    SetBackgroundColors(m_Button, style.ButtonColors);
                    SetForegroundColors(m_Button, style.ButtonTextColors);
                }

                if(BUIStyleResource.ShouldStyleSoundEffects(activeStyleMask))
                {
                    var soundEffect = m_Button.GetComponent<SoundButtonEffect>();

                    if(soundEffect != null)
                    {
                        // Only empty slots are filled, so clips set directly on the
                        // SoundButtonEffect take precedence over the style's.
                        if(soundEffect.PressedSoundEffect == null)
                        {
                            soundEffect.PressedSoundEffect = style.ButtonPressedSoundEffect;
                        }
                        if(soundEffect.ReleasedSoundEffect == null)
                        {
                            soundEffect.ReleasedSoundEffect = style.ButtonReleasedSoundEffect;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Lets a button opt out even when its mask asks for background styling.
        /// </summary>
        private void SetBackgroundColors(BUIButton button, ColorBlock colors)
        {
            if(button != null && m_IsBackgroundStyled)
            {
                button.BackgroundColors = colors;
            }
        }
        private void SetForegroundColors(BUIButton button, ColorBlock colors)
        {
            if(button != null && m_IsForegroundStyled)
            {
                button.ForegroundColors = colors;
            }
        }
    }
}
