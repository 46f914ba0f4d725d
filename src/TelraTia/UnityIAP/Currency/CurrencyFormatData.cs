/*
 * Asset that keeps currency number formats for every specific culture. Load fetches the asset from
 * Resources, Initialize rebuilds its culture table from the runtime's culture data, and the
 * getters search that table by culture name. A getter returns null when the culture is absent or
 * when the table has been neither built nor serialized.
 */
using System.Globalization;
using System;
using UnityEngine;

namespace TelraTia.UnityIAP.Currency
{
    public class CurrencyFormatData : ScriptableObject
    {
        // PRAGMA MARK - Public
        public static string FilePath { get { return(FILE_PATH); } }

        /// <summary>
        /// Returns null when no CurrencyFormatData asset sits at RESOURCE_PATH in a Resources
        /// folder.
        /// </summary>
        public static CurrencyFormatData Load()
        {
            return (Resources.Load<CurrencyFormatData>(RESOURCE_PATH));
        }

        /// <summary>
        /// Replaces the serialized table with one built from the current runtime's culture data,
        /// discarding whatever the asset held.
        /// </summary>
        public void Initialize()
        {
            m_CultureFormatMap = CreateCultureFormatMap();
        }

        public NumberFormatInfo GetNumberFormatInfo(CultureInfo cultureInfo)
        {
            NumberFormatInfo result = null;
            CultureFormatData cultureData = GetDataForCulture(cultureInfo);

            if (cultureData != null)
            {
                // The stored entry is converted back to a NumberFormatInfo through the explicit
                // cast defined on SerializableNumberFormatInfo.
                result = (NumberFormatInfo)cultureData.FormatInfo;
            }

            return (result);
        }

        public string GetISOCurrencySymbol(CultureInfo cultureInfo)
        {
            string result = null;
            CultureFormatData cultureData = GetDataForCulture(cultureInfo);

            if (cultureData != null)
            {
                result = cultureData.FormatInfo.ISOCurrencySymbol;
            }

            return (result);
        }

        public string GetCurrencyDecimalSeparator(CultureInfo cultureInfo)
        {
            string result = null;
            CultureFormatData cultureData = GetDataForCulture(cultureInfo);

            if (cultureData != null)
            {
                result = cultureData.FormatInfo.CurrencyDecimalSeparator;
            }

            return (result);
        }

        public string GetCurrencyGroupSeparator(CultureInfo cultureInfo)
        {
            string result = null;
            CultureFormatData cultureData = GetDataForCulture(cultureInfo);

            if (cultureData != null)
            {
                result = cultureData.FormatInfo.CurrencyGroupSeparator;
            }

            return (result);
        }
        // PRAGMA MARK - Internal
        private const string FILE_PATH = @"Assets/ExternalModules/InAppStore/Resources/CurrencyFormatData.asset";
        private const string RESOURCE_PATH = "CurrencyFormatData";
        [SerializeField]
        private CultureFormatData[] m_CultureFormatMap;

        [Serializable]
        private class CultureFormatData
        {
            [SerializeField]
            public string CultureName;
            [SerializeField]
            public SerializableNumberFormatInfo FormatInfo;

            public CultureFormatData(string cultureName, SerializableNumberFormatInfo formatInfo)
            {
                CultureName = cultureName;
                FormatInfo = formatInfo;
            }
        }

        private static CultureFormatData[] CreateCultureFormatMap()
        {
            // The table has one entry per specific culture, in the order CultureInfo.GetCultures
            // returns them. Neutral cultures such as "en" are not included, so lookups need a
            // specific culture such as "en-US".
            CultureInfo[] specificCultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
            CultureFormatData[] map = new CultureFormatData[specificCultures.Length];

            for (int i = 0; i < specificCultures.Length; ++i)
            {
                CultureInfo culture = specificCultures[i];
                NumberFormatInfo formatInfo = culture.NumberFormat;

                SerializableNumberFormatInfo serializableFormatInfo = (SerializableNumberFormatInfo)formatInfo;
                // NumberFormatInfo carries no ISO currency code, so it is filled in from the
                // culture's region and left null when the region cannot be built.
                serializableFormatInfo.ISOCurrencySymbol = GetISOCurrencySymbolFromRegion(culture);

                CultureFormatData data = new CultureFormatData(culture.Name, serializableFormatInfo);
                map[i] = data;
            }

            return (map);
        }

        private static string GetISOCurrencySymbolFromRegion(CultureInfo cultureInfo)
        {
            string result = null;

            if (cultureInfo != null)
            {
                try
                {
                    // RegionInfo throws for LCIDs it cannot map to a region; the catch turns that
                    // into a null symbol instead of aborting the whole table.
                    RegionInfo region = new RegionInfo(cultureInfo.LCID);

                    // Some regions don't support LCID (e.g., LCID = 4096).
                    result = region.ISOCurrencySymbol;
                }
                catch
                {
                    result = null;
                }
            }

            return (result);
        }

        private CultureFormatData GetDataForCulture(CultureInfo cultureInfo)
        {
            if (m_CultureFormatMap != null)
            {
                for (int i = 0; i < m_CultureFormatMap.Length; ++i)
                {
                    CultureFormatData data = m_CultureFormatMap[i];

                    // Matching is an exact, case-sensitive comparison of CultureInfo.Name, and the
                    // first match in the table is returned.
                    if (data.CultureName == cultureInfo.Name)
                    {
                        return (data);
                    }
                }
            }

            return (null);
        }
    }
}
