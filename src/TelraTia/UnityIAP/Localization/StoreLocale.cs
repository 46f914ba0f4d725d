/*
 * Turns a country code into one specific culture and formats prices with that culture's currency
 * format.
 */
using System.Globalization;

namespace TelraTia.UnityIAP.Localization
{
	/// <summary>
	/// The country the store sells in, and how prices are written there.
	/// </summary>
	public class StoreLocale
	{
		private readonly string m_CountryCode;
		private readonly CultureInfo m_Culture;

		public StoreLocale(string countryCode)
		{
			// Upper-cased so it compares directly with the upper-cased region code in
			// StoreLocalization; null becomes empty.
			m_CountryCode = string.IsNullOrEmpty(countryCode) ? string.Empty : countryCode.ToUpperInvariant();
			m_Culture = FindCulture(m_CountryCode);
		}

		public string CountryCode
		{
			get { return m_CountryCode; }
		}

		public string FormatCurrencyString(decimal price)
		{
			return price.ToString("C", m_Culture);
		}

		public override string ToString()
		{
			return string.Format("StoreLocale (CountryCode=\"{0}\", Culture=\"{1}\")", m_CountryCode, m_Culture.Name);
		}

		private static CultureInfo FindCulture(string countryCode)
		{
			// With no code or no match, the invariant culture is used, and its currency format
			// writes the generic "¤" sign.
			CultureInfo result = CultureInfo.InvariantCulture;
			if (!string.IsNullOrEmpty(countryCode))
			{
				foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
				{
					// The first specific culture whose name ends in the code wins; for example,
					// "US" matches "en-US". For a country with several languages, the one chosen
					// depends on the order GetCultures returns.
					if (culture.Name.EndsWith("-" + countryCode))
					{
						result = culture;
						break;
					}
				}
			}
			return result;
		}
	}
}
