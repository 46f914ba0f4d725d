/*
 * Looks up localized text, returning an empty string when no localization manager exists or the
 * key is null or empty.
 */
namespace TelraTia.AgeGates
{
    using UnityEngine;

    public static class AgeGateUtilities
    {
        public static string GetLocalizedString(string key)
        {
            string localizedValue = string.Empty;

            if ((LocalizationManager.IsInstanceNull == false) &&
                (string.IsNullOrEmpty( key ) == false))
            {
                localizedValue = LocalizationManager.Instance.GetLocalizedString( key );
            }

            return localizedValue;
        }
    }
}
