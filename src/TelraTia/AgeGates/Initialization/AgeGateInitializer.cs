/*
 * Loads the age gate configuration before the first scene loads and keeps the current copy in a
 * static field. A config asset under Resources at DynamicConfigs/AgeGate is used if one exists;
 * otherwise a new instance is created and keeps its default values. Each time that configuration
 * raises Updated, the stored copy is replaced and it is passed on to ConfigurationUpdated
 * subscribers.
 */
using TelraTia.AgeGates.Configurations;
using TelraTia.Configurations;
using System;
using System.IO;
using UnityEngine;

namespace TelraTia.AgeGates.Initialization
{
    public static class AgeGateInitializer
    {
        #region Constants
        private const string OVERRIDE_CONFIG_PATH = "DynamicConfigs/AgeGate";
        #endregion

        #region EventHandlers
        public static event Action<AgeGateConfiguration> ConfigurationUpdated
        {
            add { m_ConfigurationUpdated += value; }
            remove { m_ConfigurationUpdated -= value; }
        }
        #endregion

        #region Properties
        public static AgeGateConfiguration Configuration
        {
            get { return m_Configuration; }
        }
        #endregion

        #region Fields
        private static Action<AgeGateConfiguration> m_ConfigurationUpdated;

        private static AgeGateConfiguration m_Configuration;
        #endregion

        #region Methods
        private static T Load<T>( string overrideResourcePath = "" ) where T : DynamicConfiguration
        {
            // Resources.Load returns null when no asset of this type exists at the path, which
            // leads to the created instance below.
            T config = Resources.Load<T>( overrideResourcePath );
            if ( config == null )
            {
                config = ScriptableObject.CreateInstance<T>();
                config.name = typeof( T ).Name;
            }
            else
            {
                // The loaded asset is named after the file part of the path, for example "AgeGate"
                // for DynamicConfigs/AgeGate. A created instance takes the type's name instead.
                config.name = Path.GetFileNameWithoutExtension( overrideResourcePath );
            }

            config.Load();

            return config;
        }

        [RuntimeInitializeOnLoadMethod( RuntimeInitializeLoadType.BeforeSceneLoad )]
        private static void OnApplicationLaunch()
        {
            LaunchActions();
        }

        private static void OnConfigurationUpdated( DynamicConfiguration config )
        {
            // Updates from a configuration of any other type are ignored.
            var ageGateConfig = config as AgeGateConfiguration;
            if ( ageGateConfig != null )
            {
                m_Configuration = ageGateConfig;

                if ( m_ConfigurationUpdated != null )
                {
                    m_ConfigurationUpdated( ageGateConfig );
                }
            }
        }

        private static void LaunchActions()
        {
            if ( m_Configuration != null )
            {
                // Unhooks the previous instance so a repeated launch leaves only the new
                // configuration forwarding updates.
                m_Configuration.Updated -= OnConfigurationUpdated;
            }

            m_Configuration = Load<AgeGateConfiguration>( OVERRIDE_CONFIG_PATH );
            m_Configuration.Updated += OnConfigurationUpdated;
        }
        #endregion
    }
}
