/*
 * Maps culture names of the form "XX" or "XX-YY" to language codes, region codes, Unity
 * SystemLanguage values and localized language names, and holds per-language display data that
 * Unity serializes. The static helpers split the name on '-' and look the resulting code up in
 * fixed tables. The tables' keys are upper case and lookups are case-sensitive. Each instance
 * carries the font, vertical offset, region, display name and special code for one language.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TelraTia.Settings.Languages
{
    [Serializable]
    public class LanguageData
    {
        /// <summary>
        /// The empty key maps to Unknown, so a null or empty culture name is still found. "ZH_HANS"
        /// and "ZH_HANT" contain an underscore, not '-', so they match only when the whole culture
        /// name is that text.
        /// </summary>
        private static readonly IDictionary<string, SystemLanguage> LANGUAGE_CODE_TO_SYSTEM_LANGUAGE_MAP = new Dictionary<string, SystemLanguage>
        {
            { String.Empty, SystemLanguage.Unknown },
            { "AF", SystemLanguage.Afrikaans },
            { "AR", SystemLanguage.Arabic },
            { "BE", SystemLanguage.Belarusian },
            { "BG", SystemLanguage.Bulgarian },
            { "CA", SystemLanguage.Catalan },
            { "CS", SystemLanguage.Czech },
            { "DA", SystemLanguage.Danish },
            { "DE", SystemLanguage.German },
            { "EL", SystemLanguage.Greek },
            { "EN", SystemLanguage.English },
            { "ES", SystemLanguage.Spanish },
            { "ET", SystemLanguage.Estonian },
            { "EU", SystemLanguage.Basque },
            { "FI", SystemLanguage.Finnish },
            { "FO", SystemLanguage.Faroese },
            { "FR", SystemLanguage.French },
            { "HE", SystemLanguage.Hebrew },
            { "HR", SystemLanguage.SerboCroatian },
            { "HU", SystemLanguage.Hungarian },
            { "ID", SystemLanguage.Indonesian },
            { "IS", SystemLanguage.Icelandic },
            { "IT", SystemLanguage.Italian },
            { "JA", SystemLanguage.Japanese },
            { "KO", SystemLanguage.Korean },
            { "LT", SystemLanguage.Lithuanian },
            { "LV", SystemLanguage.Latvian },
            { "NB", SystemLanguage.Norwegian },
            { "NL", SystemLanguage.Dutch },
            { "PL", SystemLanguage.Polish },
            { "PT", SystemLanguage.Portuguese },
            { "RO", SystemLanguage.Romanian },
            { "RU", SystemLanguage.Russian },
            { "SK", SystemLanguage.Slovak },
            { "SL", SystemLanguage.Slovenian },
            { "SV", SystemLanguage.Swedish },
            { "TH", SystemLanguage.Thai },
            { "TR", SystemLanguage.Turkish },
            { "UK", SystemLanguage.Ukrainian },
            { "VI", SystemLanguage.Vietnamese },
            { "ZH", SystemLanguage.Chinese },
            { "ZH_HANS", SystemLanguage.ChineseSimplified },
            { "ZH_HANT", SystemLanguage.ChineseTraditional }
        };

        /// <summary>
        /// Values are keys passed to LocalizationManager.GetLocalizedString, except that the empty
        /// code maps to "Unknown". ZH and ZH_HANS share one key.
        /// </summary>
        private static readonly IDictionary<string, string> LANGUAGE_CODE_TO_LANGUAGE_NAME_MAP = new Dictionary<string, string>
        {
            { String.Empty, "Unknown" },
            { "AF", "LANGUAGE_NAME_AF" },
            { "AR", "LANGUAGE_NAME_AR" },
            { "BE", "LANGUAGE_NAME_BE" },
            { "BG", "LANGUAGE_NAME_BG" },
            { "CA", "LANGUAGE_NAME_CA" },
            { "CS", "LANGUAGE_NAME_CS" },
            { "DA", "LANGUAGE_NAME_DA" },
            { "DE", "LANGUAGE_NAME_DE" },
            { "EL", "LANGUAGE_NAME_EL" },
            { "EN", "LANGUAGE_NAME_EN" },
            { "ES", "LANGUAGE_NAME_ES" },
            { "ET", "LANGUAGE_NAME_ET" },
            { "EU", "LANGUAGE_NAME_EU" },
            { "FI", "LANGUAGE_NAME_FI" },
            { "FO", "LANGUAGE_NAME_FO" },
            { "FR", "LANGUAGE_NAME_FR" },
            { "HE", "LANGUAGE_NAME_HE" },
            { "HR", "LANGUAGE_NAME_HR" },
            { "HU", "LANGUAGE_NAME_HU" },
            { "ID", "LANGUAGE_NAME_ID" },
            { "IS", "LANGUAGE_NAME_IS" },
            { "IT", "LANGUAGE_NAME_IT" },
            { "JA", "LANGUAGE_NAME_JA" },
            { "KO", "LANGUAGE_NAME_KO" },
            { "LT", "LANGUAGE_NAME_LT" },
            { "LV", "LANGUAGE_NAME_LV" },
            { "NB", "LANGUAGE_NAME_NB" },
            { "NL", "LANGUAGE_NAME_NL" },
            { "PL", "LANGUAGE_NAME_PL" },
            { "PT", "LANGUAGE_NAME_PT" },
            { "RO", "LANGUAGE_NAME_RO" },
            { "RU", "LANGUAGE_NAME_RU" },
            { "SK", "LANGUAGE_NAME_SK" },
            { "SL", "LANGUAGE_NAME_SL" },
            { "SV", "LANGUAGE_NAME_SV" },
            { "TH", "LANGUAGE_NAME_TH" },
            { "TR", "LANGUAGE_NAME_TR" },
            { "UK", "LANGUAGE_NAME_UK" },
            { "VI", "LANGUAGE_NAME_VI" },
            { "ZH", "LANGUAGE_NAME_ZH" },
            { "ZH_HANS", "LANGUAGE_NAME_ZH" },
            { "ZH_HANT", "LANGUAGE_NAME_ZH_HANT" }
        };

        /// <summary>
        /// Applied at the end of GetRegionCode: a parsed region of "FR" is returned as "EU".
        /// </summary>
        private static readonly IDictionary<string, string> REGION_CODE_OVERRIDES = new Dictionary<string, string>
        {
            { "FR", "EU" }
        };

        private const char CULTURE_NAME_DELIMITER = '-';

        /// <summary>
        /// Serialized so each language's settings can be set in the Unity inspector as well as
        /// through the matching properties.
        /// </summary>
        [SerializeField]
        private LocalizationManager.eSpecialLanguageCode m_SpecialLanguageCode;

        [SerializeField]
        private Font m_Font;

        [SerializeField]
        private SystemLanguage m_Language;

        [SerializeField]
        private float m_VerticalFontOffset;

        [SerializeField]
        private string m_RegionCode;

        [SerializeField]
        private string m_DisplayName;

        public LocalizationManager.eSpecialLanguageCode SpecialLanguageCode
        {
            get { return m_SpecialLanguageCode; }
            set { m_SpecialLanguageCode = value; }
        }

        public Font Font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public SystemLanguage Language
        {
            get { return m_Language; }
            set { m_Language = value; }
        }

        public float VerticalFontOffset
        {
            get { return m_VerticalFontOffset; }
            set { m_VerticalFontOffset = value; }
        }

        /// <summary>
        /// Translated display text that represents the language name.
        /// </summary>
        public string DisplayName
        {
            get { return m_DisplayName; }
            set { m_DisplayName = value; }
        }

        /// <summary>
        /// The two-character ISO 3166-1 alpha-2 region code.
        /// </summary>
        public string RegionCode
        {
            get { return m_RegionCode; }
            set { m_RegionCode = value; }
        }

        /// <summary>
        /// Returns the culture's language code.
        /// </summary>
        /// <param name="cultureName">The name of the culture from which to parse the language code.</param>
        /// <returns>The language code of the current culture if available; otherwise an empty string.</returns>
        public static string GetLanguageCode( string cultureName )
        {
            // Returns the text before the first '-' without changing case: "EN-US" gives "EN",
            // "en-US" gives "en" (which the tables do not contain), and "ZH_HANS" stays whole.
            string languageCode = String.Empty;

            if ( !string.IsNullOrEmpty( cultureName ) )
            {
                // XX | XX-XX
                var tokens = cultureName.Split( CULTURE_NAME_DELIMITER );
                if ( tokens.Length >= 1 )
                {
                    languageCode = tokens[0];
                }
            }

            return languageCode;
        }
        /// <summary>
        /// Returns the culture's region code.
        /// </summary>
        /// <param name="cultureName">The name of the culture from which to parse the region code.</param>
        /// <returns>The region code of the current culture if available; otherwise an empty string.</returns>
        public static string GetRegionCode( string cultureName )
        {
            // Takes the last '-' part, so "ZH-HANT-TW" gives "TW" and "EN" with no delimiter gives
            // "". Example: "FR-FR" parses to "FR", which the override then turns into "EU".
            string regionCode = String.Empty;

            if ( !string.IsNullOrEmpty( cultureName ) )
            {
                // XX | XX-XX
                var tokens = cultureName.Split( CULTURE_NAME_DELIMITER );
                if ( tokens.Length > 1 )
                {
                    regionCode = tokens[tokens.Length - 1];
                }
            }

            if ( REGION_CODE_OVERRIDES.ContainsKey( regionCode ) )
            {
                regionCode = REGION_CODE_OVERRIDES[regionCode];
            }

            return regionCode;
        }

        /// <summary>
        /// Retrieves the display text that represents the language of the current culture.
        /// </summary>
        /// <param name="cultureName">The name of the culture from which to parse the language name.</param>
        /// <returns>Display text for the language of the culture, for example, "English".</returns>
        public static string GetLanguageName( string cultureName )
        {
            // Falls back to the culture name itself when its code is not in the table. A null or
            // empty name finds the "" entry and requests the localized string for "Unknown".
            string name = cultureName;

            string languageCode = LanguageData.GetLanguageCode( cultureName );
            if ( LANGUAGE_CODE_TO_LANGUAGE_NAME_MAP.ContainsKey( languageCode ) )
            {
                string keyValue = LANGUAGE_CODE_TO_LANGUAGE_NAME_MAP[languageCode];
                name = LocalizationManager.Instance.GetLocalizedString( keyValue );
            }

            return name;
        }

        /// <summary>
        /// Gets the language.
        /// </summary>
        /// <param name="cultureName">The name of the culture from which to parse the <see cref="SystemLanguage" />.</param>
        /// <returns>The <a cref="SystemLanguage" /> of the current culture.</returns>
        public static SystemLanguage GetSystemLanguage( string cultureName )
        {
            // Codes missing from the table, including lower-case ones, leave the result at
            // SystemLanguage.Unknown; "ZH_HANS" gives ChineseSimplified.
            SystemLanguage language = SystemLanguage.Unknown;
            string languageCode = LanguageData.GetLanguageCode( cultureName );

            if ( LANGUAGE_CODE_TO_SYSTEM_LANGUAGE_MAP.ContainsKey( languageCode ) )
            {
                language = LANGUAGE_CODE_TO_SYSTEM_LANGUAGE_MAP[languageCode];
            }

            return language;
        }
    }
}
