namespace TelraTia.Configurations.JSON
{
	public class LocalizedUrl : UrlMap 
	{
		#region Constants

		private const string DEBUG_TAG = "LocalizedUrl";

		#endregion

		protected override string GetKey()
		{
			string key = string.Empty;

			if (!LocalizationManager.IsInstanceNull)
			{
				var languageCode = LocalizationManager.Instance.CurrentSystemLanguage;

				key = LocalizationManager.Instance.GetLanguageCodeFromSystemLanguage(languageCode, string.Empty);

				// If a custom locale is available for a language, use that instead of the default.
				if (LocalizationManager.Instance.UseCustomLocale && m_UrlMap.ContainsKey(key + "_" + LocalizationManager.Instance.CustomLocale))
				{
					key += "_" + LocalizationManager.Instance.CustomLocale;
				}
			}

			return key;
		}
	}
}
