/*
 * Drives a toggle's background and label colors by hand rather than through Selectable's tint.
 * Each pointer, select, submit and state-transition callback runs the base handler first. It then
 * picks the normal, highlighted or pressed entry of two ColorBlocks and cross-fades targetGraphic
 * and m_Text to that color. While isOn is true the pressed colors stand for the on state, so
 * leaving, releasing or deselecting returns to pressed rather than normal. SetStyle fills both
 * blocks from a style resource, and every color write is gated by the active style mask.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TelraTia.BelnoTra {
    [RequireComponent(typeof(BUIToggleGroup))]
    public class BUIToggleButton : BUIToggle, IBUIElement {

        #region Private Properties

        [SerializeField]
        private BUIText m_Text;

        /// <summary>
        /// Seeded from the Selectable's own colors in Awake and replaced by SetStyle; it is only
        /// drawn when the style mask allows background styling.
        /// </summary>
        private ColorBlock m_BackgroundColors;
        /// <summary>
        /// Keeps its default value until SetStyle applies a style with text styling enabled.
        /// </summary>
        private ColorBlock m_TextColors;

        #endregion

        #region Lifecycle

        protected override void Awake() {
            base.Awake();

            m_BackgroundColors = this.colors;
        }

        protected override void OnEnable() {
            base.OnEnable();

            // Re-applies the on or off colors on every enable, so the toggle does not keep
            // whatever tint it had when it was disabled.
            InitializeColors();
        }

        public override void OnDeselect(BaseEventData eventData) {
            base.OnDeselect(eventData);

            if (this.isOn) {
                // Snaps with no fade, so losing focus does not leave a highlight fading out.
                SetPressedColors(immediate: true);
            } else {
                SetNormalColors(immediate: true);
            }
        }

        public override void OnSubmit(BaseEventData eventData) {
            base.OnSubmit(eventData);
            SetPressedColors();
        }
        public override void OnPointerDown(PointerEventData eventData) {
            base.OnPointerDown(eventData);
            SetPressedColors();
        }

        public override void OnPointerEnter(PointerEventData eventData) {
            base.OnPointerEnter(eventData);
            // Highlights even while isOn is true; OnPointerExit then restores the pressed colors.
            SetHighlightedColors();
        }

        public override void OnPointerExit(PointerEventData eventData) {
            base.OnPointerExit(eventData);

            if (this.isOn) {
                SetPressedColors();
            } else {
                SetNormalColors();
            }
        }

        public override void OnPointerUp(PointerEventData eventData) {
            base.OnPointerUp(eventData);

            if (this.isOn) {
                SetPressedColors();
            } else {
                SetNormalColors();
            }
        }

        public override void OnSelect(BaseEventData eventData) {
            base.OnSelect(eventData);
            SetHighlightedColors();
        }

        protected override void OnValueChanged(bool value) {
            base.OnValueChanged(value);
            // Runs after the on state flips, so the colors follow the new isOn: true gives
            // pressed, false gives normal.
            InitializeColors();
        }

        protected override void DoStateTransition(SelectionState state, bool instant) {
            // Selectable's own transition runs first, and the colors set below are applied after
            // it, so they are the last ones written to targetGraphic and m_Text.
            base.DoStateTransition(state, instant);

            // An on toggle stays pressed in every selection state, including Highlighted and
            // Disabled.
            if (this.isOn) {
                SetPressedColors();
            } else {
                switch (state) {
                case SelectionState.Highlighted:
                    SetHighlightedColors();
                    break;
                case SelectionState.Normal:
                    SetNormalColors();
                    break;
                case SelectionState.Pressed:
                    SetPressedColors();
                    break;
                // Fall back on the basic normal colors for the disabled and whatever other states exist.
                default:
                    SetNormalColors();
                    break;
                }
            }
        }

        #endregion

        #region Public Properties

        public string Text {
            get { return GetTextValue(); }
            set { SetTextValue(value); }
        }

        public FontStyle FontStyle {
            get { return GetTextStyle(); }
            set { SetTextStyle(value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// CrossFadeColor tints the CanvasRenderer rather than the graphic's color. ignoreTimeScale
        /// keeps fades running even when timeScale is 0, and a null graphic is skipped.
        /// </summary>
        private static void CrossFadeGraphicColor(Graphic graphic, Color color, float fadeDuration) {
            if (graphic != null) {
                graphic.CrossFadeColor(color, fadeDuration, ignoreTimeScale: true, useAlpha: true);
            }
        }

        private void InitializeColors() {
            if (this.isOn) {
                SetPressedColors();
            } else {
                SetNormalColors();
            }
        }

        /// <summary>
        /// Runs when a style is applied; a null style leaves every color block and sound clip as it
        /// is.
        /// </summary>
        protected override void SetStyle(Styles.BUIStyleResource style) {
            base.SetStyle(style);

            if (style != null) {
                // Style the background colors.
                if (Styles.BUIStyleResource.ShouldStyleBackground(m_ActiveStyleMask)) {
                    m_BackgroundColors = style.ToggleButtonColors;
                } else {
                    // Falls back to Unity's default block. SetBackgroundColor checks the same
                    // mask, so with background styling off these colors are never drawn.
                    m_BackgroundColors = ColorBlock.defaultColorBlock;
                }

                // Style the text colors.
                if (Styles.BUIStyleResource.ShouldStyleText(m_ActiveStyleMask)) {
                    m_TextColors = style.ToggleButtonTextColors;
                    // Applies the normal text color at once; InitializeColors below then picks the
                    // color for the current state.
                    SetTextColor(m_TextColors.normalColor);
                }

                // Style the sound effects.
                if (Styles.BUIStyleResource.ShouldStyleSoundEffects(m_ActiveStyleMask)) {
                    // Only empty clip slots are filled, so clips assigned on the SoundButtonEffect
                    // itself take precedence.
                    SoundButtonEffect soundButtonEffect = GetComponent<SoundButtonEffect>();
                    if (soundButtonEffect != null) {
                        if (soundButtonEffect.PressedSoundEffect == null) {
                            soundButtonEffect.PressedSoundEffect = style.ButtonPressedSoundEffect;
                        }
                        if (soundButtonEffect.ReleasedSoundEffect == null) {
                            soundButtonEffect.ReleasedSoundEffect = style.ButtonReleasedSoundEffect;
                        }
                    }
                }

                // Re-applies the current on or off colors using the newly loaded blocks.
                InitializeColors();
            }
        }

        private void SetBackgroundColor(Color color, float fadeDuration = 0) {
            if (targetGraphic != null && Styles.BUIStyleResource.ShouldStyleBackground(m_ActiveStyleMask)) {
                CrossFadeGraphicColor(targetGraphic, color, fadeDuration);
            }
        }

        private void SetTextColor(Color color, float fadeDuration = 0) {
            if (m_Text != null && Styles.BUIStyleResource.ShouldStyleText(m_ActiveStyleMask)) {
                // The CanvasRenderer tint multiplies the graphic color, so the base color is set
                // to white to make the faded-to color the one that is displayed.
                m_Text.color = Color.white;
                CrossFadeGraphicColor(m_Text, color, fadeDuration);
            }
        }

        private void SetHighlightedColors(bool immediate = false) {
            // immediate passes a zero fade; otherwise each block's own fadeDuration is used, so
            // background and text can take different times.
            SetBackgroundColor(m_BackgroundColors.highlightedColor, fadeDuration: immediate ? 0f : m_BackgroundColors.fadeDuration);
            SetTextColor(m_TextColors.highlightedColor, fadeDuration: immediate ? 0f : m_TextColors.fadeDuration);
        }

        private void SetNormalColors(bool immediate = false) {
            SetBackgroundColor(m_BackgroundColors.normalColor, fadeDuration: immediate ? 0f : m_BackgroundColors.fadeDuration);
            SetTextColor(m_TextColors.normalColor, fadeDuration: immediate ? 0f : m_TextColors.fadeDuration);
        }

        private void SetPressedColors(bool immediate = false) {
            SetBackgroundColor(m_BackgroundColors.pressedColor, fadeDuration: immediate ? 0f : m_BackgroundColors.fadeDuration);
            SetTextColor(m_TextColors.pressedColor, fadeDuration: immediate ? 0f : m_TextColors.fadeDuration);
        }

        /// <summary>
        /// Returns an empty string rather than null when no text component is assigned;
        /// GetTextStyle likewise falls back to FontStyle.Normal.
        /// </summary>
        private string GetTextValue() {
            var value = string.Empty;
            if (m_Text != null) {
                value = m_Text.Value;
            }
            return value;
        }

        private void SetTextValue(string value) {
            if (m_Text != null) {
                m_Text.Value = value;
            }
        }

        private FontStyle GetTextStyle() {
            FontStyle style = FontStyle.Normal;
            if (m_Text != null) {
                style = m_Text.FontStyle;
            }
            return style;
        }

        private void SetTextStyle(FontStyle value) {
            if (m_Text != null) {
                m_Text.FontStyle = value;
            }
        }

        #endregion

    }
}
