/*
 * Configuration for the video-ad wrapper, read under the key Vungle, with keys and defaults taken
 * unchanged from AdWrapperConfiguration.
 */
namespace Landano.Vungle.Configurations
{
  using Advertisements.Configurations;

  public class VungleConfiguration : AdWrapperConfiguration
  {
    // Constants
    private const string CONFIG_FILENAME          = "Vungle";

    // Privates
    private class Keys : AdWrapperConfiguration.Keys
    {

    }

    private class Defaults : AdWrapperConfiguration.Defaults
    {

    }

    #region Properties

    protected override string Key
    {
      get { return CONFIG_FILENAME; }
    }

    #endregion
  }
}
