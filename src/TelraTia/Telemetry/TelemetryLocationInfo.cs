/*
 * Keeps two country strings in static fields. The device's country is read from NativeLocale at
 * Initialize; the store account's is updated on each StoreLocalization.LocaleChanged. Both go
 * through SetLocations, which maps null or empty to Unknown and raises InfoChanged only when a
 * value actually differs.
 */
using System;
using TelraTia.UnityIAP.Localization;

namespace TelraTia.Telemetry
{
    /// <summary>
    /// Where the user is, for the telemetry user properties: the device's country (its locale) and the country of
    /// the store account (the store's locale). InfoChanged is raised when either changes.
    /// </summary>
    public static class TelemetryLocationInfo
    {
        private const string UNKNOWN = "Unknown";

        public static event Action InfoChanged;

        private static string m_DeviceLocation = UNKNOWN;
        private static string m_StoreLocation = UNKNOWN;

        public static string DeviceLocation
        {
            get { return m_DeviceLocation; }
        }

        public static string StoreLocation
        {
            get { return m_StoreLocation; }
        }

        public static void Initialize()
        {
            // Removing the handler before adding it keeps repeated Initialize calls from
            // subscribing it twice.
            StoreLocalization.LocaleChanged -= OnStoreLocaleChanged;
            StoreLocalization.LocaleChanged += OnStoreLocaleChanged;

            // The store location is passed back unchanged, so Initialize on its own can change
            // only the device country.
            SetLocations(NativeLocale.GetCountryCode(), m_StoreLocation);
        }

        private static void OnStoreLocaleChanged(StoreLocale locale)
        {
            SetLocations(m_DeviceLocation, locale.CountryCode);
        }

        private static void SetLocations(string deviceLocation, string storeLocation)
        {
            // For example, an empty code becomes Unknown, so going from Unknown to an empty code
            // raises nothing.
            deviceLocation = string.IsNullOrEmpty(deviceLocation) ? UNKNOWN : deviceLocation;
            storeLocation = string.IsNullOrEmpty(storeLocation) ? UNKNOWN : storeLocation;

            if (deviceLocation != m_DeviceLocation || storeLocation != m_StoreLocation)
            {
                m_DeviceLocation = deviceLocation;
                m_StoreLocation = storeLocation;

                if (InfoChanged != null)
                {
                    InfoChanged();
                }
            }
        }
    }
}
