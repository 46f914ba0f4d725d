/*
 * Base asset for per-module settings. Its single serialized flag, true by default, is read by
 * typed module initializers to decide whether their module runs.
 */
using UnityEngine;

namespace TelraTia.Initialization.Modules
{
    public abstract class ModuleSettings : ScriptableObject
    {
        #region Fields
        [Tooltip("Indicates whether or not the module should be enabled.")]
        [SerializeField]
        private bool m_IsEnabled = true;
        #endregion


        #region Properties.
        public bool IsEnabled
        {
            get { return m_IsEnabled; }
            set { m_IsEnabled = value; }
        }
        #endregion
    } // ModuleSettings (class)
}
