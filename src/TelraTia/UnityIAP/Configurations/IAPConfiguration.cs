/*
 * Singleton asset, loaded from RESOURCE_PATH, that holds the IAP logging mask and the per-store
 * service configurations. Whenever the asset is enabled it reloads every StoreServiceConfiguration
 * asset under the platform resources folder and calls Load on each. GetStoreServiceConfiguration
 * then picks one by type from that array.
 */
using TelraTia.UnityIAP.Debugging;
using TelraTia.UnityIAP.Services;
using TelraTia.Utilities;
using TelraTia.Utilities.Attributes;
using System.Collections.Generic;
using UnityEngine;

namespace TelraTia.UnityIAP.Configurations
{
    [CreateAssetMenu(fileName = IAPConfiguration.FILE_NAME, menuName = "ScriptableObjects/UnityIAP/IAP Configuration")]
    [ResourcePath(IAPConfiguration.RESOURCE_PATH)]
    public class IAPConfiguration : ScriptableSingleton<IAPConfiguration>
    {
        public IList<StoreServiceConfiguration> ServiceConfigurations { get { return (m_ServiceConfigurations); } }
        public string ResourcePath { get { return(RESOURCE_PATH); } }
        private const string DISPLAY_NAME = "IAP Configuration";
        private const string FILE_NAME = "IAPConfiguration";
        private const string PLATFORM_RESOURCES_PATH = "DynamicConfigs/UnityIAP/Platforms/";
        private const string RESOURCE_PATH = "DynamicConfigs/UnityIAP/IAPConfiguration";
        [Header("Editor")]
        [Bitmask(typeof(Log.eSeverity))]
        [Tooltip("The severity levels which should be logged to the Unity console.")]
        [SerializeField]
        private Log.eSeverity m_LogSeverityMask = Log.eSeverity.ANY;

        /// <summary>
        /// Hidden from the Inspector because OnEnable and the context menu overwrite it from
        /// Resources each time.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private StoreServiceConfiguration[] m_ServiceConfigurations;

        private void OnEnable()
        {
            ReloadStoreServiceConfigurations();
        }

        /// <summary>
        /// OnValidate is an Editor callback, so the mask is pushed to Log when the asset is loaded
        /// or edited in the Editor.
        /// </summary>
        private void OnValidate()
        {
            // Update the log severities for logs written to the Unity IAP package.
            Log.SeverityMask = m_LogSeverityMask;
        }

        /// <summary>
        /// Returns the store service configuration of the specified type from the list of configurations.
        /// </summary>
        /// <returns>An instance of <typeparamref name="T"/>, if a matching instance exists in the list; null otherwise.</returns>
        public T GetStoreServiceConfiguration<T>() where T : StoreServiceConfiguration
        {
            T result = null;

            if (m_ServiceConfigurations != null)
            {
                // The loop keeps going after a match, so if several assets derive from T, the last
                // one in the loaded array is returned. The result is null when none match or
                // nothing was loaded.
                for (int i = 0; i < m_ServiceConfigurations.Length; ++i)
                {
                    T config = m_ServiceConfigurations[i] as T;

                    if (config != null)
                    {
                        result = config;
                    }
                }
            }

            return (result);
        }

        [ContextMenu("Reload Store Service Configurations")]
        private void ReloadStoreServiceConfigurations()
        {
            // Resources.LoadAll returns an empty array when the folder holds no matching assets,
            // in which case every lookup returns null.
            m_ServiceConfigurations = Resources.LoadAll<StoreServiceConfiguration>(PLATFORM_RESOURCES_PATH);

            if (m_ServiceConfigurations != null)
            {
                for (int i = 0; i < m_ServiceConfigurations.Length; ++i)
                {
                    StoreServiceConfiguration storeServiceConfiguration = m_ServiceConfigurations[i];

                    if (storeServiceConfiguration != null)
                    {
                        // Load is called on every non-null asset loaded here, so
                        // ServiceConfigurations hands out only assets that have had Load called.
                        storeServiceConfiguration.Load();
                    }
                }
            }
        }
    }
}
