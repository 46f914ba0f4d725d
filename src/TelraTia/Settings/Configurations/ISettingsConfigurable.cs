namespace TelraTia.Settings.Configurations
{
    /// <summary>
    /// A part of the settings screen that takes the settings configuration when the view hands it down.
    /// </summary>
    public interface ISettingsConfigurable
    {
        SettingsConfiguration Configuration { set; }
    }
}
