/*
 * Logs an analytics event when a URL opened in the web view equals the privacy policy URL from the
 * settings configuration. That URL is read again on every call. When the setting is null or empty,
 * no event is logged. A second reader looks up the same URL by reflection on a GameConstants type.
 */
using System;
using System.Reflection;
using TelraTia.Settings.Configurations;
using TelraTia.Settings.Initialization;
using TelraTia.Telemetry;

namespace TelraTia.NativeUtilities.NativeWebView.Telemetry
{
    public static class NativeWebViewTelemetry
    {
        private const  string GAME_CONSTANTS_CLASS_NAME         = "GameConstants";
        private const string  PRIVACY_POLICY_URL_FIELD_NAME     = "PRIVACY_POLICY_URL";
        private static string PRIVACY_POLICY_EVENT               = "MainMenu_PrivacyPolicy";

        public static void LogOpenURLTelemetry(string url)
        {
            string privacyPolicyURL = GetPrivacyPolicyURL();

            if (!string.IsNullOrEmpty(privacyPolicyURL) && url == privacyPolicyURL)
            {
                EllaRix.LogEvent(PRIVACY_POLICY_EVENT, null, false);
            }
        }

        private static string GetPrivacyPolicyURL()
        {
            string url = string.Empty;

            url = SettingsInitializer.Configuration.GetUrl(SettingsConfiguration.eUrlType.PRIVACY_POLICY);

            return url;
        }

        /// <summary>
        /// Reads the privacy policy URL from the GameConstants type.
        /// </summary>
        /// <returns>String representing privacy policy URL.</returns>
        [Obsolete("Privacy Policy URL in GameConstants is Obsolete. Use SettingsConfiguration instead!")]
        private static string GetGameConstantsPrivacyPolicyUrl()
        {
            // Type.GetType with a bare name finds only a global-namespace type in the calling
            // assembly or mscorlib. In any other case it returns null, and the method returns an
            // empty string.
            Type gameConstants = Type.GetType(GAME_CONSTANTS_CLASS_NAME);

            if( gameConstants != null)
            {
                FieldInfo privacyPolicyField = gameConstants.GetField(PRIVACY_POLICY_URL_FIELD_NAME);

                if(privacyPolicyField != null)
                {
                    // Passing null as the target reads a static field, which works for const or
                    // static readonly fields. An instance field would throw TargetException.
                    object privacyPolicyRef = privacyPolicyField.GetValue(null);
                    if(privacyPolicyRef != null)
                    {
                        string privacyPolicy = privacyPolicyRef.ToString();
                        if (!string.IsNullOrEmpty(privacyPolicy))
                        {
                            return privacyPolicy;
                        }
                    }
                }
            }

            return string.Empty;
        }
    }
}
