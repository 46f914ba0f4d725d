/*
 * Holds the client's country and region codes. Each is read lazily from PlayerPrefs on first use
 * and written back only when a set changes it. A missing or empty country becomes
 * UNKNOWN_COUNTRY_CODE, and a missing region becomes an empty string. IsGdprComplianceRequired
 * treats any unknown code, and an empty list, as needing GDPR handling.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TelraTia.DataServerClientModule
{
    /// <summary>
    /// Where the data server placed the client. Kept in PlayerPrefs so the next launch reads the cache of the same country.
    /// </summary>
    public class DataServerClientLocale
    {
        #region Constants
        public const string UNKNOWN_COUNTRY_CODE = "XX";
        private const string COUNTRY_CODE_KEY = "ClientCountryCode";
        private const string REGION_CODE_KEY = "ClientRegionCode";

        // The EU and EEA states, and the United Kingdom.
        private static readonly HashSet<string> GDPR_COUNTRY_CODES = new HashSet<string> {
            "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT", "LV", "LT", "LU",
            "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE", "IS", "LI", "NO", "GB"
        };
        #endregion

        #region Fields
        private string m_CountryCode;
        private string m_RegionCode;
        #endregion

        #region Properties
        public string CountryCode
        {
            // Loaded once from PlayerPrefs; later reads use the cached field.
            get { return m_CountryCode ?? (m_CountryCode = PlayerPrefs.GetString(COUNTRY_CODE_KEY, UNKNOWN_COUNTRY_CODE)); }
            // Reading CountryCode as the old value loads the stored code first, so Store compares
            // against what PlayerPrefs holds and skips the write when nothing changed.
            set { m_CountryCode = Store(COUNTRY_CODE_KEY, CountryCode, string.IsNullOrEmpty(value) ? UNKNOWN_COUNTRY_CODE : value); }
        }

        public string RegionCode
        {
            get { return m_RegionCode ?? (m_RegionCode = PlayerPrefs.GetString(REGION_CODE_KEY, string.Empty)); }
            set { m_RegionCode = Store(REGION_CODE_KEY, RegionCode, value ?? string.Empty); }
        }
        #endregion

        #region Methods
        public static bool IsUnknownCountryCode(string countryCode)
        {
            return string.IsNullOrEmpty(countryCode) || countryCode == UNKNOWN_COUNTRY_CODE;
        }

        /// <summary>
        /// True when any of the countries is unknown or under the GDPR.
        /// </summary>
        public bool IsGdprComplianceRequired(IList<string> countryCodes)
        {
            if (countryCodes == null || countryCodes.Count == 0)
            {
                // No codes at all counts as unknown, so compliance is assumed.
                return true;
            }

            foreach (string countryCode in countryCodes)
            {
                // Matching ignores case: ["us", "de"] returns true at "de", while ["US"] returns
                // false.
                if (IsUnknownCountryCode(countryCode) || GDPR_COUNTRY_CODES.Contains(countryCode.ToUpperInvariant()))
                {
                    return true;
                }
            }
            return false;
        }

        private static string Store(string key, string oldValue, string newValue)
        {
            // Saves only on a real change, so setting "DE" twice writes once.
            if (oldValue != newValue)
            {
                PlayerPrefs.SetString(key, newValue);
                PlayerPrefs.Save();
            }
            return newValue;
        }
        #endregion
    }
}
