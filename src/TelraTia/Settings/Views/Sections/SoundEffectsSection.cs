/*
 * Binds the inherited toggle switch to UserPreferences.SoundEffectsEnabled, read on Awake and
 * written on each change.
 */
using TelraTia.Settings.Configurations;

namespace TelraTia.Settings.Views.Sections
{
    public class SoundEffectsSection : ToggleSwitchSection
    {
        protected override bool LoadState() => UserPreferences.SoundEffectsEnabled;
        protected override void SaveState(bool isOn) => UserPreferences.SoundEffectsEnabled = isOn;
    }
}
