using TelraTia.Configurations;
using TelraTia.JsonUtilities;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TelraTia.Localization
{
    /// <summary>
    /// Handles configuration storage and retrieval for the Localization Manager class.
    /// </summary>
    public class LocalizationManagerConfiguration : SwrveDynamicConfiguration
    {
        #region Fields

        private const string CONFIG_FILENAME = "LocalizationManager";

        private Dictionary<string, string> m_LocalizationOverwrites = new Dictionary<string, string>();

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets a dictionary that holds all localization property key overwrites for dynamically labelled properties.
        /// </summary>
        /// <value>A <see cref="IDictionary{TKey, TValue}"/> of localization property keys.</value>
        public IDictionary<string, string> Overrides
        {
            get { return m_LocalizationOverwrites; }
        }

        /// <summary>
        /// Overridden. Gets the file name of the underlying data.
        /// </summary>
        /// <value>Filename of the underlying data.</value>
        protected override string Key
        {
            get { return CONFIG_FILENAME; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Overridden. Loads a <see cref="JSONFile"/> to populate the object's values.
        /// </summary>
        /// <param name="jsonFile">The <see cref="JSONFile"/> to load.</param>
        protected override void LoadFromJsonFile( JSONFile jsonFile )
        {
            if ( jsonFile != null )
            {
                // Load localization property override data
                Hashtable values = jsonFile.Values;
                if ( values != null && values.Contains( Keys.LOCALIZATION_OVERWRITES ) )
                {
                    // Get the property overrides from the configuration file
                    Hashtable valueOverrides = values.GetValue( Keys.LOCALIZATION_OVERWRITES, Defaults.LOCALIZATION_OVERWRITES );

                    // Add the property overrides stored in the configuration file to the dictionary of overrides
                    foreach ( DictionaryEntry overwrite in valueOverrides )
                    {
                        m_LocalizationOverwrites.Add( (string)overwrite.Key, (string)overwrite.Value );
                    }
                }
            }
        }

        #endregion Methods

        #region Nested Types

        private static class Defaults
        {
            #region Fields

            public static Hashtable LOCALIZATION_OVERWRITES = new Hashtable();

            #endregion Fields
        }

        private static class Keys
        {
            #region Fields

            public const string LOCALIZATION_OVERWRITES = "LocalizationOverwrites";

            #endregion Fields
        }

        #endregion Nested Types
    }
}
