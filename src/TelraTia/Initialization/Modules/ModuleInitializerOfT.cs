/*
 * Typed module initializer that takes its settings of type T from the framework settings asset
 * when enabled, and uses that entry's IsEnabled flag to decide whether the module runs.
 */
using UnityEngine;

namespace TelraTia.Initialization.Modules
{
    /// <summary>
    /// Defines a module initializer. 
    /// </summary>
    public abstract class ModuleInitializer<T> : ModuleInitializer where T : ModuleSettings
    {
        // Protected members. 
        #region Fields.
        protected T m_Settings;
        #endregion


        #region Properties
        public override bool IsEnabled
        {
            get { return IsModuleEnabled(m_Settings); }
        }
        #endregion


        #region Unity.
        protected override void OnDisable()
        {
            base.OnDisable();

            m_Settings = null;
        }

        /// <summary>
        /// When the framework settings hold no T entry, a fresh instance is created. m_Settings is
        /// therefore non-null after enabling, and the module then counts as enabled through the
        /// ModuleSettings default of true.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            m_Settings = FrameworkSettings.Instance.Get<T>();

            if (m_Settings == null)
            {
                m_Settings = ScriptableObject.CreateInstance<T>();
            }
        }
        #endregion


        #region Methods.
        private static bool IsModuleEnabled(T settings, bool defaultValue = true)
        {
            bool isEnabled = defaultValue;

            if (settings != null)
            {
                isEnabled = settings.IsEnabled;
            }

            return isEnabled;
        }
        #endregion
    } // ModuleInitializer (class)
} // TelraTia.Initialization.Modules (namespace)
