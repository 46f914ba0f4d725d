/*
 * Base asset for a unit of initialization that tracks whether it has succeeded and notifies Failed
 * and Succeeded subscribers. Subclasses implement Initialize and call OnSuccess or OnFailure,
 * which set the flag and raise the matching event. Awake, OnEnable and OnDisable each reset the
 * flag and drop every subscriber, so handlers added before the asset is re-enabled are lost and
 * must be added again.
 */
using System;
using UnityEngine;

namespace TelraTia.Initialization
{
    /// <summary>
    /// Defines the components of a scriptable piece of initialization logic. 
    /// </summary>
    public abstract class ScriptableInitializer : ScriptableObject
    {
        #region Private Members.
        private event Action<ScriptableInitializer> m_Failed;
        private event Action<ScriptableInitializer> m_Succeeded;
        private bool m_IsInitialized;
        #endregion


        #region Public Members.
        public event Action<ScriptableInitializer> Failed
        {
            add { m_Failed += value; }
            remove { m_Failed -= value; }
        }

        public event Action<ScriptableInitializer> Succeeded
        {
            add { m_Succeeded += value; }
            remove { m_Succeeded -= value; }
        }
        #endregion


        #region Properties
        /// <summary>
        /// Virtual so that subclasses can require extra conditions on top of the success flag.
        /// </summary>
        public virtual bool IsInitialized
        {
            get { return m_IsInitialized; }
        }
        #endregion


        #region Methods
        public abstract void Initialize();
        #endregion


        #region Unity.
        protected void Awake()
        {
            m_IsInitialized = false;
            m_Failed = null;
            m_Succeeded = null;
        }

        protected virtual void OnDisable()
        {
            m_IsInitialized = false;
            m_Failed = null;
            m_Succeeded = null;
        }

        protected virtual void OnEnable()
        {
            m_IsInitialized = false;
            m_Failed = null;
            m_Succeeded = null;
        }
        #endregion


        #region Methods.
        protected virtual void OnFailure()
        {
            m_IsInitialized = false;

            if (m_Failed != null)
            {
                m_Failed(this);
            }
        }

        /// <summary>
        /// Sets the flag before raising the event, so handlers already see the base flag as true.
        /// </summary>
        protected virtual void OnSuccess()
        {
            m_IsInitialized = true;

            if (m_Succeeded != null)
            {
                m_Succeeded(this);
            }
        }
        #endregion
    } // ScriptableInitializer (class)
} // TelraTia.Initialization (namespace)
