/*
 * Supplies the help and FAQ text by pointing the shared localized text-file loader at the
 * HelpAndFaq config key and its title key. The empty Keys and Defaults subclasses add nothing to
 * the base ones.
 */
namespace TelraTia.Settings.LocalizedTextFile
{
	public class HelpAndFaqConfiguration : LocalizedTextFileConfiguration
	{
		private const string TITLE_LOCALIZATION_KEY = "SETTINGS_HELP_BUTTON";
		private const string CONFIG_FILENAME = "HelpAndFaq";

		private class Keys : LocalizedTextFileConfiguration.Keys {}

		private class Defaults : LocalizedTextFileConfiguration.Defaults {}

		//-------------------- CLASS METHODS -------------------//
		
		protected override string TitleLocalizationKey => TITLE_LOCALIZATION_KEY;
		protected override string Key => CONFIG_FILENAME;
	}
}
