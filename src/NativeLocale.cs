using System.Globalization;

/// <summary>
/// Tiny static class to get the detected locale of the host system
/// </summary>
public static class NativeLocale
{
    public static string GetCountryCode()
    {
        string countryCode = Utils.GetUserCountry();
        if (countryCode == string.Empty)
        {
            CultureInfo cultureInfo = CultureInfo.CurrentCulture;
            return RegionInfo.CurrentRegion.TwoLetterISORegionName;
        }
        return countryCode;
    }
}
