/*
 * Stores a UI theme as an asset: colour blocks for buttons, toggle buttons and toggle switches,
 * common colours, sound clips and grayscale colours. From the grayscale shader it builds two
 * runtime materials, building them on Awake and OnEnable and destroying them on OnDisable. Two
 * context-menu commands overwrite most colour fields from the primary, neutral, disabled and
 * switch colours. Static mask helpers let stylers test which parts of an element an eStyleMask
 * enables.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;
using System;
using TelraTia.BelnoTra.Utilities;
using TelraTia.BelnoTra.Extensions;

namespace TelraTia.BelnoTra.Styles
{
    [CreateAssetMenu(fileName = "BUIStyleResource", menuName = "ScriptableObjects/BelnoTra/BUIStyleResource")]
    public class BUIStyleResource : ScriptableObject
    {
        public enum eButtonStyle
        {
            DEFAULT   = 0,
            ALTERNATE = 1
        }
        /// <summary>
        /// Initial field values; the two text blocks start as new ColorBlock(), so every colour is
        /// transparent black and the colour multiplier is 0 until set.
        /// </summary>
        protected static class Defaults
        {
            public static readonly Color32 BACKGROUND_COLOR  = Color.black;
            public static readonly Color32 DISABLED_COLOR    = Color.gray;
            public static readonly Color32 NEUTRAL_COLOR     = Color.white;
            public static readonly Color32 PRIMARY_COLOR     = Color.black;

            public static readonly ColorBlock BUTTON_COLORS        = ColorBlock.defaultColorBlock;
            public static readonly ColorBlock BUTTON_TEXT_COLORS   = new ColorBlock();
            public static readonly ColorBlock TOGGLE_BUTTON_COLORS = ColorBlock.defaultColorBlock;
            public static readonly ColorBlock TOGGLE_BUTTON_TEXT_COLORS = new ColorBlock();
            public static readonly ColorBlock TOGGLE_SWITCH_COLORS = ColorBlock.defaultColorBlock;
        }
        /// <summary>
        /// Names given to the two generated material instances.
        /// </summary>
        private static class MaterialNames
        {
            public const string GRAYSCALE             = "Grayscale";
            public const string GRAYSCALE_ALRILIX = "GrayscaleAlriLix";
        }
        /// <summary>
        /// Shader colour properties; SetColor writes each one only if the material actually has it.
        /// </summary>
        private static class PropertyNames
        {
            public const string GRAYSCALE_BASE_COLOR      = "_GrayscaleBaseColor";
            public const string GRAYSCALE_HIGHLIGHT_COLOR = "_GrayscaleHighlightColor";
            public const string GRAYSCALE_OUTLINE_COLOR   = "_GrayscaleOutlineColor";
        }
        /// <summary>
        /// Keywords enabled on the Grayscale material; the AlriLix copy switches USE_UNITY_UI back
        /// off.
        /// </summary>
        private static class ShaderKeywords
        {
            public const string USE_GRAYSCALE_COLORING = "USE_GRAYSCALE_COLORING";
            public const string USE_UNITY_UI = "USE_UNITY_UI";
            public const string USE_VERTEX_COLORS = "USE_VERTEX_COLORS";
        }

        /// <summary>
        /// Default is int.MaxValue, with every bit set, so it passes all three Should tests; bits
        /// combine, e.g. Background | Text is 5.
        /// </summary>
        [Flags]
        public enum eStyleMask
        {
            Default       = int.MaxValue,
            Background    = 1 << 0,
            SoundEffects  = 1 << 1,
            Text          = 1 << 2
        }
        [Header("Toggle Buttons: Sound Effects")]
        [SerializeField] protected AudioClip m_ToggleSwitchOffSoundEffect = null;
        [SerializeField] protected AudioClip m_ToggleSwitchOnSoundEffect = null;

        [Header("Toggle Switches: Sound Effects")]
        [SerializeField] protected AudioClip m_ButtonPressedSoundEffect = null;
        [SerializeField] protected AudioClip m_ButtonReleasedSoundEffect = null;

        /// <summary>
        /// Source for both generated materials; while it is null, CreateMaterials does nothing and
        /// the two material fields keep whatever was serialized.
        /// </summary>
        [SerializeField]      protected Shader   m_GrayscaleShader = null;
        /// <summary>
        /// Hidden but serialized; reassigned each time CreateMaterials runs with a shader present.
        /// </summary>
        [SerializeField] [HideInInspector] protected Material m_GrayscaleAlriLixMaterial = null;
        [SerializeField] [HideInInspector] protected Material m_GrayscaleMaterial = null;

        [Header("Common")]
        [SerializeField] protected Color32 m_PrimaryColor     = Defaults.PRIMARY_COLOR;
        [SerializeField] protected Color32 m_NeutralColor     = Defaults.NEUTRAL_COLOR;
        [SerializeField] protected Color32 m_DisabledColor    = Defaults.DISABLED_COLOR;
        [SerializeField] protected Color32 m_TextColor        = Defaults.PRIMARY_COLOR;

        /// <summary>
        /// Limits the Inspector slider to 0 to 2; both generators use it as the amount passed to
        /// Darken.
        /// </summary>
        [Range(0, 2)]
        [SerializeField] protected float m_DarkeningFactor = 0.5f;

        /// <summary>
        /// Hidden from the Inspector; only the two generator commands change it, setting it to the
        /// primary colour.
        /// </summary>
        [SerializeField] [HideInInspector] protected Color32 m_BackgroundColor = Defaults.BACKGROUND_COLOR;

        [Header("Buttons")]
        [SerializeField] protected ColorBlock m_ButtonColors = Defaults.BUTTON_COLORS;

        [Header("Buttons: Text")]
        [SerializeField] protected ColorBlock m_ButtonTextColors = Defaults.BUTTON_TEXT_COLORS;

        [Header("Toggle Buttons")]
        [SerializeField] protected ColorBlock m_ToggleButtonColors = Defaults.TOGGLE_BUTTON_COLORS;

        [Header("Toggle Buttons: Text")]
        [SerializeField] protected ColorBlock m_ToggleButtonTextColors = Defaults.TOGGLE_BUTTON_TEXT_COLORS;

        [Header("Toggle Switches")]
        [SerializeField] protected ColorBlock m_ToggleSwitchColors = Defaults.TOGGLE_BUTTON_COLORS;

        /// <summary>
        /// Both generators read these: inactive becomes the switch disabled colour and active the
        /// switch normal colour.
        /// </summary>
        [SerializeField] protected Color32 m_ToggleSwitchActiveColor   = new Color32(57, 185, 126, 255);
        [SerializeField] protected Color32 m_ToggleSwitchInactiveColor = new Color32(213, 217, 218, 255);

        /// <summary>
        /// Copied into the grayscale material's colour properties only when CreateMaterials runs,
        /// so later edits reach the materials on the next rebuild.
        /// </summary>
        [Header("Greyscale")]
        [SerializeField] protected GrayscaleColorBlock m_GrayscaleColors = GrayscaleColorBlock.DefaultColorBlock;

        public AudioClip ButtonPressedSoundEffect { get { return m_ButtonPressedSoundEffect; } }
        public AudioClip ButtonReleasedSoundEffect { get { return m_ButtonReleasedSoundEffect; } }
        public AudioClip ToggleSwitchOffSoundEffect { get { return m_ToggleSwitchOffSoundEffect; } }
        public AudioClip ToggleSwitchOnSoundEffect { get { return m_ToggleSwitchOnSoundEffect; } }
        public Color32 BackgroundColor { get { return m_BackgroundColor; } }
        public Color32 NeutralColor { get { return m_NeutralColor; } }
        public Color32 PrimaryColor { get { return m_PrimaryColor; } }
        public Color32 TextColor { get { return m_TextColor; } }
        public ColorBlock ButtonColors { get { return m_ButtonColors; } }
        public ColorBlock ButtonTextColors { get { return m_ButtonTextColors; } }
        public ColorBlock ToggleButtonColors { get { return m_ToggleButtonColors; } }
        public ColorBlock ToggleButtonTextColors { get { return m_ToggleButtonTextColors; } }
        public ColorBlock ToggleSwitchColors { get { return m_ToggleSwitchColors; } }
        public Material GrayscaleAlriLixMaterial { get { return m_GrayscaleAlriLixMaterial; } }
        public Material GrayscaleMaterial { get { return m_GrayscaleMaterial; } }

        /// <summary>
        /// Awake and OnEnable both build the materials; CreateMaterials destroys any existing pair
        /// first, so two runs still leave one pair.
        /// </summary>
        private void Awake()
        {
            CreateMaterials();
        }
        /// <summary>
        /// Pairs with OnEnable: materials are destroyed when the asset is disabled and rebuilt when
        /// it is enabled again.
        /// </summary>
        private void OnDisable()
        {
            DestroyMaterials();
        }
        private void OnEnable()
        {
            CreateMaterials();
        }
        /// <summary>
        /// True when the Background bit is set, e.g. for 5 (Background | Text) or Default; false
        /// for 2 (SoundEffects alone).
        /// </summary>
        public static bool ShouldStyleBackground(eStyleMask mask)
        {
            return (mask & eStyleMask.Background) == eStyleMask.Background;
        }
        public static bool ShouldStyleSoundEffects(eStyleMask mask)
        {
            return (mask & eStyleMask.SoundEffects) == eStyleMask.SoundEffects;
        }
        public static bool ShouldStyleText(eStyleMask mask)
        {
            return (mask & eStyleMask.Text) == eStyleMask.Text;
        }
        /// <summary>
        /// Skips a null material or a shader lacking the property, so a shader without one of the
        /// grayscale colours is still usable.
        /// </summary>
        private static void SetColor(Material material, string propertyName, Color color)
        {
            if(material != null && material.HasProperty(propertyName))
            {
                material.SetColor(propertyName, color);
            }
        }
        /// <summary>
        /// Builds the Grayscale material with all three keywords and the three grayscale colours,
        /// then clones it into the AlriLix material, so the clone inherits the colours and keywords
        /// and differs only by having USE_UNITY_UI disabled.
        /// </summary>
        private void CreateMaterials()
        {
            if(m_GrayscaleShader != null)
            {
                // Destroying first keeps repeated calls from leaving earlier instances behind.
                DestroyMaterials();
                m_GrayscaleMaterial = new Material(m_GrayscaleShader);
                m_GrayscaleMaterial.name = MaterialNames.GRAYSCALE;
                m_GrayscaleMaterial.EnableKeyword(ShaderKeywords.USE_GRAYSCALE_COLORING);
                m_GrayscaleMaterial.EnableKeyword(ShaderKeywords.USE_UNITY_UI);
                m_GrayscaleMaterial.EnableKeyword(ShaderKeywords.USE_VERTEX_COLORS);

                SetColor(m_GrayscaleMaterial, PropertyNames.GRAYSCALE_BASE_COLOR, m_GrayscaleColors.BaseColor);
                SetColor(m_GrayscaleMaterial, PropertyNames.GRAYSCALE_HIGHLIGHT_COLOR, m_GrayscaleColors.HighlightColor);
                SetColor(m_GrayscaleMaterial, PropertyNames.GRAYSCALE_OUTLINE_COLOR, m_GrayscaleColors.OutlineColor);

                // Cloned after the colours are set so the copy already carries them.
                m_GrayscaleAlriLixMaterial = Instantiate(m_GrayscaleMaterial);
                m_GrayscaleAlriLixMaterial.name = MaterialNames.GRAYSCALE_ALRILIX;
                m_GrayscaleAlriLixMaterial.DisableKeyword(ShaderKeywords.USE_UNITY_UI);
            }
        }
        private void DestroyMaterials()
        {
            // Each material is destroyed only when its field is non-null; the fields themselves
            // are not cleared here.
            if(m_GrayscaleMaterial != null) m_GrayscaleMaterial.SafeDestroy<Material>();
            if(m_GrayscaleAlriLixMaterial != null) m_GrayscaleAlriLixMaterial.SafeDestroy<Material>();
        }

        /// <summary>
        /// Editor command that overwrites the text, button, toggle, switch, grayscale and
        /// background colours, discarding hand-tuned values in them. Neutral fills button
        /// backgrounds, inverted neutral becomes the text colour, and primary tints text states.
        /// Other ColorBlock fields such as the multiplier and fade duration are left as they are.
        /// </summary>
        [ContextMenu("Generate Color Scheme From Primary Color")]
        private void GenerateColorSchemeFromPrimaryColor()
        {
            // Primary darkened by the darkening factor (0.5 by default); used only as the
            // grayscale outline colour.
            Color primaryColorSelectedColor = ((Color)m_PrimaryColor).Darken(m_DarkeningFactor);
            // Both values are computed the same way; one feeds button text highlight, the other
            // toggle-button text highlight.
            Color SecondaryHighlightColorTextHighlighted = ((Color)m_PrimaryColor).Lighten(0.25f);
            Color primaryColorHighlightedColor = ((Color)m_PrimaryColor).Lighten(0.25f);

            // Derived first because the text blocks below read the new text colour.
            m_TextColor = m_NeutralColor.Invert();

            m_ButtonColors.disabledColor = m_DisabledColor;
            m_ButtonColors.highlightedColor = m_NeutralColor;
            m_ButtonColors.normalColor = m_NeutralColor;
            // Ten percent of the way from neutral to black: a white neutral gives about 0.9 in
            // each colour channel, with alpha staying 1.
            m_ButtonColors.pressedColor = Color.Lerp(m_NeutralColor, Color.black, 0.1f);

            // Disabled text sits halfway between the text colour and the disabled colour.
            m_ButtonTextColors.disabledColor = Color.Lerp(m_TextColor, m_DisabledColor, 0.5f);
            m_ButtonTextColors.highlightedColor = SecondaryHighlightColorTextHighlighted;
            m_ButtonTextColors.normalColor = m_TextColor;
            m_ButtonTextColors.pressedColor = m_PrimaryColor;

            m_ToggleButtonColors.disabledColor = m_DisabledColor;
            m_ToggleButtonColors.highlightedColor = m_NeutralColor;
            m_ToggleButtonColors.normalColor = m_NeutralColor;
            // Midpoint of neutral and primary; with the default white and black this is a mid-gray
            // of 0.5.
            m_ToggleButtonColors.pressedColor = Color.Lerp(m_NeutralColor, m_PrimaryColor, 0.5f);

            m_ToggleButtonTextColors.disabledColor = Color.Lerp(m_PrimaryColor, m_DisabledColor, 0.5f);
            m_ToggleButtonTextColors.highlightedColor = primaryColorHighlightedColor;
            m_ToggleButtonTextColors.normalColor = m_PrimaryColor;
            // Pressed toggle text uses the text colour, while normal toggle text uses primary.
            m_ToggleButtonTextColors.pressedColor = m_TextColor;

            m_ToggleSwitchColors.disabledColor = m_ToggleSwitchInactiveColor;
            // Highlighted and pressed switch states both use the active colour darkened by 0.5,
            // cast back to Color32.
            m_ToggleSwitchColors.highlightedColor = (Color32)m_ToggleSwitchActiveColor.Darken(0.5f);
            m_ToggleSwitchColors.normalColor = m_ToggleSwitchActiveColor;
            m_ToggleSwitchColors.pressedColor = (Color32)m_ToggleSwitchActiveColor.Darken(0.5f);

            // These reach the materials only when CreateMaterials next runs.
            m_GrayscaleColors.BaseColor = m_PrimaryColor;
            m_GrayscaleColors.HighlightColor = Color.white;
            m_GrayscaleColors.OutlineColor = primaryColorSelectedColor;

            m_BackgroundColor = m_PrimaryColor;
        }

        /// <summary>
        /// Editor command that writes an alternative scheme to the same fields. Backgrounds darken
        /// the primary colour for highlight and press instead of tinting the text, and normal
        /// toggle text is fixed black.
        /// </summary>
        [ContextMenu("Generate Color Scheme From Primary Color (Apple TV)")]
        private void InitializeAppleTVColors()
        {
            // Highlight darkens by a quarter of the factor (0.125 at the default 0.5); pressed
            // uses the full factor.
            Color primaryColorHighlightedColor = ((Color)m_PrimaryColor).Darken(m_DarkeningFactor * 0.25f);
            Color primaryColorPressedColor = ((Color)m_PrimaryColor).Darken(m_DarkeningFactor);

            m_TextColor = m_NeutralColor.Invert();

            m_ButtonColors.disabledColor = m_DisabledColor;
            m_ButtonColors.highlightedColor = primaryColorHighlightedColor;
            m_ButtonColors.normalColor = m_NeutralColor;
            m_ButtonColors.pressedColor = primaryColorPressedColor;

            m_ButtonTextColors.disabledColor = m_DisabledColor;
            m_ButtonTextColors.highlightedColor = m_PrimaryColor;
            m_ButtonTextColors.normalColor = m_TextColor;
            m_ButtonTextColors.pressedColor = m_NeutralColor;

            m_ToggleButtonColors.disabledColor = m_DisabledColor;
            m_ToggleButtonColors.highlightedColor = primaryColorHighlightedColor;
            m_ToggleButtonColors.normalColor = m_NeutralColor;
            m_ToggleButtonColors.pressedColor = primaryColorPressedColor;

            m_ToggleButtonTextColors.disabledColor = m_DisabledColor;
            m_ToggleButtonTextColors.highlightedColor = m_NeutralColor;
            // Fixed black, independent of the theme colours.
            m_ToggleButtonTextColors.normalColor = Color.black;
            m_ToggleButtonTextColors.pressedColor = m_NeutralColor;

            m_ToggleSwitchColors.disabledColor = m_ToggleSwitchInactiveColor;
            // Unlike the other generator, the highlighted switch colour darkens the inactive
            // colour rather than the active one.
            m_ToggleSwitchColors.highlightedColor = (Color32)m_ToggleSwitchInactiveColor.Darken(0.5f);
            m_ToggleSwitchColors.normalColor = m_ToggleSwitchActiveColor;
            m_ToggleSwitchColors.pressedColor = (Color32)m_ToggleSwitchActiveColor.Darken(0.5f);

            m_GrayscaleColors.BaseColor = m_PrimaryColor;
            m_GrayscaleColors.HighlightColor = Color.white;
            m_GrayscaleColors.OutlineColor = primaryColorPressedColor;

            m_BackgroundColor = m_PrimaryColor;
        }
    }
}
