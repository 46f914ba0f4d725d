/*
 * Binds the inherited toggle switch to UserPreferences.VoiceoversEnabled, read on Awake and
 * written on each change.
 */
using TelraTia.Settings.Configurations;

namespace TelraTia.Settings.Views.Sections
{
    public class VoiceoversSection : ToggleSwitchSection
    {
        protected override bool LoadState() => UserPreferences.VoiceoversEnabled;
        protected override void SaveState(bool isOn) => UserPreferences.VoiceoversEnabled = isOn;
    }
}
