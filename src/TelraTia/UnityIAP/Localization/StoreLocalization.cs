using System;
using System.Globalization;

namespace TelraTia.UnityIAP.Localization
{
	/// <summary>
	/// The store's locale (the device's region) and its texts (through the game's LocalizationManager).
	/// Refresh looks at the region again and raises LocaleChanged when it differs.
	/// </summary>
	public static class StoreLocalization
	{
		private static StoreLocale m_Locale;

		public static StoreLocale Locale
		{
			get
			{
				if (m_Locale == null) { m_Locale = new StoreLocale(GetCountryCode()); }
				return m_Locale;
			}
		}

		public static event Action<StoreLocale> LocaleChanged
		{
			add { m_LocaleChanged += value; }
			remove { m_LocaleChanged -= value; }
		}

		private static event Action<StoreLocale> m_LocaleChanged;

		public static void Refresh()
		{
			string countryCode = GetCountryCode();
			if (m_Locale == null || m_Locale.CountryCode != countryCode)
			{
				m_Locale = new StoreLocale(countryCode);
				if (m_LocaleChanged != null) { m_LocaleChanged(m_Locale); }
			}
		}

		public static string GetLocalizedString(string key)
		{
			return LocalizationManager.Instance.GetLocalizedString(key);
		}

		private static string GetCountryCode()
		{
			string code = string.Empty;
			try
			{
				code = RegionInfo.CurrentRegion.TwoLetterISORegionName;
			}
			catch (ArgumentException)
			{
			}
			return code.ToUpperInvariant();
		}
	}
}
