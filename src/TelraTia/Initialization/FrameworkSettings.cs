/*
 * Settings asset, marked with the resource path Initialization/FrameworkSettings, that stores one
 * array of module settings and lets callers fetch an entry by its type.
 */
using TelraTia.Initialization.Modules;
using UnityEngine;


namespace TelraTia.Initialization
{
    [CreateAssetMenu(fileName = "FrameworkSettings", menuName = "ScriptableObjects/Initialization/Framework Settings")]
    [ResourcePath("Initialization/FrameworkSettings")]
    public class FrameworkSettings : ScriptableSingleton<FrameworkSettings>
    {
        #region Fields
        [HideInInspector]
        [SerializeField]
        [Tooltip("Settings for framework modules.")]
        private ModuleSettings[] m_Settings;
        #endregion


        #region Properties.
        public ModuleSettings[] Settings
        {
            get { return m_Settings; }
            set { m_Settings = value; }
        }
        #endregion


        #region Methods.
        /// <summary>
        /// Returns the first entry assignable to T, so a subclass instance also matches a request
        /// for its base type, and later entries of the same type are ignored. Returns null when the
        /// array is null or no entry matches.
        /// </summary>
        public T Get<T>() where T : ModuleSettings
        {
            T settings = null;

            if (m_Settings != null)
            {
                for (int i = 0; i < m_Settings.Length; i++)
                {
                    ModuleSettings value = m_Settings[i];
                    T setting = value as T;
                    if (setting != null)
                    {
                        settings = setting;
                        break;
                    }
                }
            }

            return settings;
        }
        #endregion
    } // FrameworkSettings (class)
} // TelraTia.Initialization (namespace)
