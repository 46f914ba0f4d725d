/*
 * Creates the global SettingsConfiguration at startup and then loads user preferences. Before the
 * first scene loads, OnApplicationLaunch loads the config asset from Resources or makes a blank
 * instance, calls its Load, subscribes to its Updated event and finally runs UserPreferences.Load.
 * Later updates can replace Configuration and are forwarded to ConfigurationUpdated subscribers.
 */
using TelraTia.Configurations;
using TelraTia.Settings.Configurations;
using System;
using System.IO;
using UnityEngine;

namespace TelraTia.Settings.Initialization
{
    internal static class SettingsInitializer
    {
        #region Constants
        private const string OVERRIDE_CONFIG_PATH = "DynamicConfigs/Settings";
        #endregion

        #region EventHandlers
        public static event Action<SettingsConfiguration> ConfigurationUpdated
        {
            add { m_ConfigurationUpdated += value; }
            remove { m_ConfigurationUpdated -= value; }
        }
        #endregion

        #region Properties
        public static SettingsConfiguration Configuration
        {
            get { return m_Configuration; }
        }

        #endregion

        #region Fields
        private static Action<SettingsConfiguration> m_ConfigurationUpdated;

        private static SettingsConfiguration m_Configuration;
        #endregion

        #region Methods
        /// <summary>
        /// When no asset exists at the path, a fresh instance named after the type is used.
        /// Otherwise the name is the path's file part, so "DynamicConfigs/Settings" gives
        /// "Settings".
        /// </summary>
        private static T Load<T>( string overrideResourcePath = "" ) where T : DynamicConfiguration
        {
            T config = Resources.Load<T>( overrideResourcePath );
            if ( config == null )
            {
                config = ScriptableObject.CreateInstance<T>();
                config.name = typeof( T ).Name;
            }
            else
            {
                config.name = Path.GetFileNameWithoutExtension( overrideResourcePath );
            }

            if ( config != null )
            {
                config.Load();
            }

            return config;
        }

        /// <summary>
        /// Unity calls this once per launch, before the first scene loads.
        /// </summary>
        [RuntimeInitializeOnLoadMethod( RuntimeInitializeLoadType.BeforeSceneLoad )]
        private static void OnApplicationLaunch()
        {
            LaunchActions();
        }

        /// <summary>
        /// Configuration is replaced only when at least one handler is subscribed and the updated
        /// object is a SettingsConfiguration; with no subscribers the new config is not stored.
        /// </summary>
        private static void OnConfigurationUpdated( DynamicConfiguration config )
        {
            if ( m_ConfigurationUpdated != null )
            {
                var settingsConfig = config as SettingsConfiguration;
                if ( settingsConfig != null )
                {
                    m_Configuration = settingsConfig;
                    m_ConfigurationUpdated( settingsConfig );
                }
            }
        }

        private static void LaunchActions()
        {
            m_Configuration = Load<SettingsConfiguration>( OVERRIDE_CONFIG_PATH );
            if ( m_Configuration != null )
            {
                m_Configuration.Updated += OnConfigurationUpdated;
            }

            // Runs after the configuration has loaded, so preference migration and the audio sync
            // happen in the same startup step.
            UserPreferences.Load();
        }
        #endregion
    }
}
