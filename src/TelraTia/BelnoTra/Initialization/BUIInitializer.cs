/*
 * Loads the interface configuration once, after the first scene has loaded, and keeps it for the
 * life of the application. Load takes an asset from Resources at a fixed path, or creates a fresh
 * instance if none is there, and then calls the configuration's own Load. The stored
 * configuration's Updated event is relayed through ConfigurationUpdated typed as BBUI, so
 * listeners need not cast.
 */
using System;
using System.IO;
using UnityEngine;
using TelraTia.Configurations;

using BBUI = TelraTia.BelnoTra.Configurations.BelnoTraConfiguration;

namespace TelraTia.BelnoTra.Initialization
{
    /// <summary>
    /// Loads the UI configuration when the application launches.
    /// </summary>
    internal static class BUIInitializer
    {
        #region Constants
        /// <summary>
        /// A Resources path, relative to a Resources folder and without a file extension.
        /// </summary>
        private const string OVERRIDE_CONFIG_PATH = "DynamicConfigs/BelnoTra";
        #endregion // Constants

        #region Member Variables
        private static BBUI m_Configuration;
        private static event Action<BBUI> m_ConfigurationUpdated;
        #endregion // Member Variables

        #region Properties

        /// <summary>
        /// Gets the <see cref="BBUI"/> linked to BelnoTra.
        /// </summary>
        public static BBUI Configuration { get => m_Configuration; }

        public static event Action<BBUI> ConfigurationUpdated
        {
            add { m_ConfigurationUpdated += value; }
            remove { m_ConfigurationUpdated -= value; }
        }
        #endregion // Properties

        #region Configuration
        private static T Load<T>(string overrideResourcePath = "") where T : DynamicConfiguration
        {
            T config = Resources.Load<T>(overrideResourcePath);
            if (config == null)
            {
                config = ScriptableObject.CreateInstance<T>();
                // With no asset at that path, a default instance is made in memory and named after
                // the type, for example BelnoTraConfiguration.
                config.name = typeof(T).Name;
            }
            else
            {
                // Named after the last path segment, so "DynamicConfigs/BelnoTra" becomes
                // "BelnoTra".
                config.name = Path.GetFileNameWithoutExtension(overrideResourcePath);
            }

            if (config != null)
            {
                config.Load();
            }
            return config;
        }

        /// <summary>
        /// Unity calls this once at startup after the first scene has loaded, so Configuration is
        /// null until then.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        private static void OnApplicationLaunch()
        {
            LaunchActions();
        }

        /// <summary>
        /// Called when the configuration has been updated.
        /// </summary>
        /// <param name="config">The updated configuration.</param>
        private static void OnConfigurationUpdated(DynamicConfiguration config)
        {
            if (m_ConfigurationUpdated != null)
            {
                // A configuration that is not a BBUI becomes null here, and listeners then receive
                // null.
                BBUI landanoConfig = config as BBUI;
                m_ConfigurationUpdated(landanoConfig);
            }
        }
        #endregion // Configuration

        #region Actions
        /// <summary>
        /// Performs any initialization actions.
        /// </summary>
        private static void LaunchActions()
        {
            // Load any BelnoTra configuration if needed.
            m_Configuration = Load<BBUI>(OVERRIDE_CONFIG_PATH);
            if (m_Configuration != null)
            {
                m_Configuration.Updated += OnConfigurationUpdated;
            }
        }
        #endregion // Actions
    }
}
