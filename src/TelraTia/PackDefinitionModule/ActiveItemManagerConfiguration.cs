using System.Collections;
using System.Collections.Generic;
using TelraTia.Extensions;
using TelraTia.JsonUtilities;

namespace TelraTia.PackDefinitionModule
{
    /// <summary>
    /// Active item manager configuration.
    /// </summary>
    public class ActiveItemManagerConfiguration : TelraTia.Configurations.SwrveDynamicConfiguration
    {
        #region Constants
        // Filename for configuration.
        private const string CONFIG_FILENAME = "ActiveItems";
        #endregion

        #region Private members
        // The list of active items.
        private readonly List<string> m_ActiveItems = new List<string>(Defaults.ACTIVE);
        // The list of inactive items.
        private readonly List<string> m_InactiveItems = new List<string>(Defaults.INACTIVE);
        #endregion

        #region Public members
        /// <summary>
        /// The list of active items.
        /// </summary>
        public IList<string> ActiveItems { get { return m_ActiveItems.AsReadOnly(); } }
        /// <summary>
        /// The list of inactive items.
        /// </summary>
        public IList<string> InactiveItems { get { return m_InactiveItems.AsReadOnly(); } }
        #endregion

        #region Data ingest
        /// <summary>
        /// Gets the key used to retrieve this data asset.
        /// </summary>
        protected override string Key { get { return CONFIG_FILENAME; } }

        /// <summary>
        /// Loads the data from json file.
        /// </summary>
        /// <param name="jsonFile">Json file.</param>
        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            // Clear current lists.
            m_ActiveItems.Clear();
            m_InactiveItems.Clear();

            // Read data from json file.
            if (jsonFile != null)
            {
                // Instantiate the active items.
                ArrayList activeList = jsonFile.GetObjectValue(Keys.ACTIVE, null) as ArrayList;

                if (activeList != null)
                {
                    IList<string> activeStrings = activeList.ToList<string>();
                    m_ActiveItems.AddRange(activeStrings);
                }

                // Instantiate the inactive items.
                ArrayList inactiveList = jsonFile.GetObjectValue(Keys.INACTIVE, null) as ArrayList;

                if (inactiveList != null)
                {
                    IList<string> inactiveStrings = inactiveList.ToList<string>();
                    m_InactiveItems.AddRange(inactiveStrings);
                }
            }
        }
        #endregion

        #region Defaults class
        /// <summary>
        /// Default Values.
        /// Should a library not receive a valid value for a given configuration property
        /// then the corresponding value will be read from this class and used instead.
        /// </summary>
        private static class Defaults
        {
            public static List<string> ACTIVE = new List<string>();
            public static List<string> INACTIVE = new List<string>();
        }
        #endregion

        #region Keys class
        /// <summary>
        /// The data asset keys.
        /// </summary>
        private static class Keys
        {
            public const string ACTIVE = "ACTIVE";
            public const string INACTIVE = "INACTIVE";
        }
        #endregion
    }
}
