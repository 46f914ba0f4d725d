/*
 * Gives "Chartboost" as the configuration key for the ad wrapper settings and adds no keys or
 * defaults of its own beyond those of the base configuration.
 */
namespace Landano.Chartboost.Configurations
{
	using Advertisements.Configurations;

    public class ChartboostConfiguration : AdWrapperConfiguration
    {
        #region CONFIGURATION_KEYS

        public ChartboostConfiguration() : base()
        {
        }
        
        protected override string Key
        {
            get { return CONFIG_FILENAME; }
        }

        private const string CONFIG_FILENAME = "Chartboost";

        /// <summary>
        /// Keys and Defaults only call their base constructors, so they inherit the base sets
        /// unchanged.
        /// </summary>
        class Keys : AdWrapperConfiguration.Keys
        {
            public Keys() : base()
            {
            }
        }

        class Defaults : AdWrapperConfiguration.Defaults
        {
            public Defaults() : base()
            {
            }
        }

        #endregion CONFIGURATION_KEYS
    }
}
