/*
 * Binds the Swrve advertisement wrapper to its dynamic configuration under the key
 * SwrveAdvertisements, adding no keys or defaults beyond the base configuration's.
 */
using Landano.Advertisements.Configurations;
using UnityEngine;

namespace Landano.Advertisements.Swrve
{
  public class SwrveAdConfiguration : AdWrapperConfiguration
  {
    private const string CONFIG_FILENAME = "SwrveAdvertisements";

    protected override string Key { get { return CONFIG_FILENAME; } }

    private class Keys : AdWrapperConfiguration.Keys
		{

		}

		private class Defaults : AdWrapperConfiguration.Defaults
		{

		}
	}

}
