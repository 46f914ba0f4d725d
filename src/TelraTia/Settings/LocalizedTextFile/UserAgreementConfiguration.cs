/*
 * Supplies the user agreement text by pointing the shared localized text-file loader at the
 * UserAgreement config key and its title key. The empty Keys and Defaults subclasses add nothing
 * to the base ones.
 */
namespace TelraTia.Settings.LocalizedTextFile
{
	public class UserAgreementConfiguration : LocalizedTextFileConfiguration
	{
		private const string TITLE_LOCALIZATION_KEY = "SETTINGS_USER_AGREEMENT_BUTTON";
		private const string CONFIG_FILENAME = "UserAgreement";

		private class Keys : LocalizedTextFileConfiguration.Keys {}

		private class Defaults : LocalizedTextFileConfiguration.Defaults {}
		
		//-------------------- CLASS METHODS -------------------//
		
		protected override string TitleLocalizationKey => TITLE_LOCALIZATION_KEY;
		protected override string Key => CONFIG_FILENAME;
	}
}
