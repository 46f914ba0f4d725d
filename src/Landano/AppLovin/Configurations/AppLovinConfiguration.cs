/*
 * Configuration for the AppLovin ad wrapper, read under the key "AppLovin"; its nested Keys and
 * Defaults classes add nothing to the base ad wrapper's keys and defaults.
 */
using UnityEngine;
using TelraTia.Configurations;
using Landano.Advertisements.Configurations;

namespace Landano.AppLovin.Configurations
{
    public class AppLovinConfiguration : AdWrapperConfiguration
    {
        private const string CONFIG_FILENAME = "AppLovin";
        private const string APPLOVIN_LANDANO_KEY = "YOUR_APPLOVIN_SDK_KEY";

        protected override string Key => CONFIG_FILENAME;

        private class Keys : AdWrapperConfiguration.Keys
        {
        }

        private class Defaults : AdWrapperConfiguration.Defaults
        {
        }
    }
}
