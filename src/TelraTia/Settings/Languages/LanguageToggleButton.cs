using TelraTia.BelnoTra;
using TelraTia.Settings.Configurations;
using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.Settings.Languages
{
    public class LanguageToggleButton : BUIToggleButton
    {
        private const string TELEMETRY_PARAMETER_KEY = "Localization";

        [SerializeField]
        private LanguageData m_Data;

        public LanguageToggleButton()
            : base()
        { }

        public LanguageData Data
        {
            get { return m_Data; }
            set { SetLanguageData( value ); }
        }

        private void ConfigureTelemetry()
        {
            var telemetryEffect = gameObject.GetComponent<TelemetryButtonEffect>();
            if ( telemetryEffect != null && m_Data != null )
            {
                telemetryEffect.Parameters[TELEMETRY_PARAMETER_KEY] = m_Data.DisplayName;
            }
        }

        private void SetLanguageData( LanguageData data )
        {
            if ( data != null )
            {
                m_Data = data;
                Text = data.DisplayName;

                // HEY, THIS IS A GIANT HACK TO FIX THE LONG DISPLAY NAMES FOR PORTUGUESE AND 1/2 WIDTH JAPANESE.
                // IN THE FULL-WIDTH JAPANESE LOCALIZATION, THIS WOULD NEED TO BE UPDATED TO CHECK FOR 'Regular' STYLES.
                if ( data.SpecialLanguageCode != LocalizationManager.eSpecialLanguageCode.NONE ) // if PTBR || FALTJA
                {
                    FontStyle = FontStyle.Normal;
                }

                ConfigureTelemetry();
            }
        }
    }
}
