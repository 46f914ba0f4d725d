/*
 * Binds a toggle-switch settings section to the stored music preference, reading it to load and
 * writing it to save.
 */
using TelraTia.Settings.Configurations;

namespace TelraTia.Settings.Views.Sections
{
	public class MusicSection : ToggleSwitchSection
	{
		protected override bool LoadState()
		{
			return UserPreferences.MusicEnabled;
		}

		protected override void SaveState(bool isOn)
		{
			UserPreferences.MusicEnabled = isOn;
		}
	}
}
