/*
 * Subclasses the shared ad-wrapper configuration and names its data "MoPub" through Key; the
 * wrapper creates it with DynamicConfiguration.Create. The nested Keys and Defaults add nothing
 * beyond their base classes.
 */
using Landano.Advertisements.Configurations;

namespace Landano.MoPub.Configurations
{
    /// <summary>
    /// MoPub ad configuration.
    /// </summary>
    public class MoPubConfiguration : AdWrapperConfiguration
    {
        /// <summary>
        /// Key returns this name; changing it changes which configuration the wrapper reads.
        /// </summary>
        private const string CONFIG_FILENAME = "MoPub";    

        /// <summary>
        /// Gets the configuration filename.
        /// </summary>
        /// <value>The MoPub configuration filename.</value>
        override protected string Key
        {
            get
            {
                return CONFIG_FILENAME;
            }
        }

        /// <summary>
        /// Handles key constants for MoPub configuration.
        /// </summary>
        class Keys : AdWrapperConfiguration.Keys
        {
            /// <summary>
            /// Only defers to the base keys.
            /// </summary>
            public Keys() : base()
            {               
            }
        }

        /// <summary>
        /// Handles default values for MoPub configuration.
        /// </summary>
        class Defaults : AdWrapperConfiguration.Defaults
        {
            /// <summary>
            /// Only defers to the base defaults.
            /// </summary>
            public Defaults() : base()
            {
            }
        }
    }
}
