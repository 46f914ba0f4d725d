/*
 * Styles the settings header and points its home button at the configured flow action. The title's
 * localization key is chosen once in Awake from the screen orientation. Colors and the home action
 * are applied later, when a style or configuration is pushed through the two write-only
 * properties.
 */
using TelraTia.BelnoTra;
using TelraTia.BelnoTra.Styles;
using TelraTia.Settings.Configurations;
using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.Settings.Views
{
    /// <summary>
    /// The header found at the top of the <c>SettingsView</c> scene.
    /// </summary>
    public class SettingsHeader : MonoBehaviour, ISettingsConfigurable, IBUIStylable<BUIStyleResource>
    {
        // Constants
        const string DEBUG_TAG = "NorneFen";
        /// <summary>
        /// These are the initial values of the serialized key fields; the inspector can override
        /// them.
        /// </summary>
        private static class DefaultKeys
        {
            public const string LANDSCAPE = "SETTINGS_TITLE_LABEL";
            public const string PORTRAIT = "SETTINGS_TITLE_LABEL_PORTRAIT";
        }


        // Members
        [SerializeField] private BUIImage m_Background = null;
        [SerializeField] private BUIText m_TitleText = null;
        [SerializeField] private FlowButtonEffect m_HomeButtonFlowEffect = null;
        [SerializeField] private string m_LandscapeLocalizationKey = DefaultKeys.LANDSCAPE;
        [SerializeField] private string m_PortraitLocalizationKey = DefaultKeys.PORTRAIT;


        // Properties
        public BUIStyleResource Style { set => SetStyle(value); }
        public SettingsConfiguration Configuration { set => SetConfiguration(value); }


        // Messages
        private void Awake() => InitializeText();


        // Static functions
        private static void SetColor(Graphic graphic, Color color)
        {
            if (graphic != null)
            {
                graphic.color = color;
            }
        }

        private static bool IsPortrait()
        {
            // Falls back to landscape when no HardwareManager instance exists.
            bool isPortrait = false;
            if (!HardwareManager.IsInstanceNull)
            {
                isPortrait = HardwareManager.Instance.IsPortrait();
            }
            return isPortrait;
        }

        // Private functions
        private void InitializeText()
        {
            if (m_TitleText != null)
            {
                string key = IsPortrait() ? m_PortraitLocalizationKey : m_LandscapeLocalizationKey;
                // An empty key for the current orientation leaves the title's existing
                // localization key unchanged.
                if (!string.IsNullOrEmpty(key))
                {
                    m_TitleText.LocalizationKey = key;
                }
            }
        }
        private void SetStyle(BUIStyleResource style)
        {
            // style must be non-null, because its colors are read without a check.
            SetColor(m_Background, style.NeutralColor);
            SetColor(m_TitleText, style.PrimaryColor);
        }
        private void SetConfiguration(SettingsConfiguration config)
        {
            // A null configuration or a missing flow effect leaves the home button's action as it
            // was.
            if (config != null && m_HomeButtonFlowEffect != null)
            {
                m_HomeButtonFlowEffect.Action = config.HomeButtonFlowAction;
            }
        }
    }
}
