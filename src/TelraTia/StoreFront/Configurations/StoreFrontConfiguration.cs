using System.Collections;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;
using UnityEngine;

namespace TelraTia.StoreFront.Configurations
{
    /// <summary>
    /// Configuration for the store front.
    /// </summary>
    [CreateAssetMenu(fileName = "StoreFrontConfiguration", menuName = "ScriptableObjects/StoreFront/StoreFrontConfiguration", order = 0)]
    public class StoreFrontConfiguration : SwrveDynamicConfiguration
    {
        /// <summary>
        /// Dynamically retrieved configuration object for the store front.
        /// </summary>
        private const string CONFIG_FILENAME = "StoreFront";

        /// <summary>
        /// Gets the instance of the store front configuration object.
        /// </summary>
        public static StoreFrontConfiguration Instance
        {
            get
            {
                return m_Instance;
            }
        }

        /// <summary>
        /// Gets a value indicating whether an age gate should be displayed to the user.
        /// </summary>
        /// <value><c>true</c> if should display age gate; otherwise, <c>false</c>.</value>
        public bool ShouldDisplayAgeGate
        {
            get
            {
                return m_ShouldDisplayAgeGate;
            }
        }

        public bool ShouldDisplayPrices
        {
            get
            {
                return m_ShouldDisplayPrices;
            }
        }

        /// <summary>
        /// Gets a value indicating whether store prices should display sales tag information.
        /// </summary>
        public bool ShouldDisplaySaleTags
        {
            get
            {
                return m_ShouldDisplaySaleTags;
            }
        }

        /// <summary>
        /// Gets the dynamic configuration key.
        /// </summary>
        protected override string Key
        {
            get
            {
                return CONFIG_FILENAME;
            }
        }

        /// <summary>
        /// Instance of the store front configuration.
        /// </summary>
        private static StoreFrontConfiguration m_Instance;
        /// <summary>
        /// Determines whether or not age gate should be displayed to the user.
        /// </summary>
        [Tooltip("Flag indicating whether or not an AgeGate is required.")]
        [SerializeField, ReadOnly] private bool m_ShouldDisplayAgeGate = true;
        /// <summary>
        /// Determines whether or not prices should be displayed on the store.
        /// </summary>
        [Tooltip("Flag indicating whether or not prices should be displayed.")]
        [SerializeField, ReadOnly] private bool m_ShouldDisplayPrices = true;
        /// <summary>
        /// Determines whether or not sale tags (by way of a label) should be used for products which 
        /// are available at a discounted price.
        /// </summary>
        [Tooltip("Flag indicating whether or not sale tags should be displayed.")]
        [SerializeField, ReadOnly] private bool m_ShouldDisplaySaleTags = false;

        /// <summary>
        /// Automagical method by Unity for determining when the application launches.
        /// This method creates and loads the store front configuration.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void OnApplicationLaunch()
        {
            // NOTE: Detect and create the dynamic configuration; if it exists.
            //       Then, register it in the DynamicConfiguration framework.
            if (m_Instance == null)
            {
                m_Instance = Create<StoreFrontConfiguration>();
                m_Instance.Load();
            }
        }

        /// <summary>
        /// Loads from a provided json file.
        /// </summary>
        /// <param name="jsonFile">JSON file.</param>
        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            if (jsonFile != null)
            {
                Hashtable dictionary = jsonFile.Values;

                if (dictionary != null)
                {
                    m_ShouldDisplayAgeGate = dictionary.GetValue<bool>(Keys.SHOULD_DISPLAY_AGE_GATE, Defaults.SHOULD_DISPLAY_AGE_GATE);
                    m_ShouldDisplayPrices = dictionary.GetValue<bool>(Keys.SHOULD_DISPLAY_PRICES, Defaults.SHOULD_DISPLAY_PRICES);
                    m_ShouldDisplaySaleTags = dictionary.GetValue<bool>(Keys.SHOULD_DISPLAY_SALE_TAGS, Defaults.SHOULD_DISPLAY_SALE_TAGS);
                }
            }
        }
        
        /// <summary>
        /// Configuration default values.
        /// </summary>
        private static class Defaults
        {
            /// <summary>
            /// This value dictates the initial age gate value before it is loaded from file.
            /// </summary>
            public const bool SHOULD_DISPLAY_AGE_GATE = true;

            /// <summary>
            /// This value dictates the initial value of whether or not prices should be displayed.
            /// </summary>
            public const bool SHOULD_DISPLAY_PRICES = true;

            /// <summary>
            /// This value dictates the initial value of whether or not sale tags should be displayed.
            /// </summary>
            public const bool SHOULD_DISPLAY_SALE_TAGS = false;
        }

        /// <summary>
        /// Keys to JSON file parameters.
        /// </summary>
        private static class Keys
        {
            /// <summary>
            /// This key dictates whether or not the age gate should be displayed to the user in the case they try to purchase a product.
            /// </summary>
            public const string SHOULD_DISPLAY_AGE_GATE = "ShouldDisplayAgeGate";

            /// <summary>
            /// This key dictates whether or not prices should be displayed to the user.
            /// </summary>
            public const string SHOULD_DISPLAY_PRICES = "ShouldDisplayPrices";

            /// <summary>
            /// This key dictates whether or not sale tags should be displayed.
            /// </summary>
            public const string SHOULD_DISPLAY_SALE_TAGS = "ShouldDisplaySaleTags";
        }
    }
}
