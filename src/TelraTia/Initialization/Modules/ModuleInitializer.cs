/*
 * Base for module initializers that check their listed dependencies before running module-specific
 * setup. AttemptInitialization throws an ApplicationException naming any uninitialized
 * dependencies, re-reports success when the module already counts as initialized, runs
 * InitializeModule when enabled, and otherwise fails as disabled. Initialize catches these
 * failures: with halt-on-failure set it rethrows them to stop the caller's sequence, and otherwise
 * it logs a warning. On the InitializeModule path, IsInitialized stays false unless the subclass
 * calls OnSuccess itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace TelraTia.Initialization.Modules
{
    /// <summary>
    /// Defines a module initializer. 
    /// </summary>
    public abstract class ModuleInitializer : ScriptableInitializer
    {
        // Private constants.
        #region Constants
        private const string DEBUG_TAG = "Initialization";
        #endregion


        // Protected members. 
        #region Fields.
        [SerializeField]
        [Tooltip("If true, failures will prevent initialization of other initializers.")]
        private bool m_HaltOnFailure;
        /// <summary>
        /// Only dependencies whose IsInitialized is false block this module, and null entries are
        /// ignored, so dependencies must come earlier in AppInitializer's array.
        /// </summary>
        [SerializeField]
        [Tooltip("Dependencies which must be initialized before successful initialization can occur.")]
        protected List<ModuleInitializer> m_Dependencies = new List<ModuleInitializer>();
        #endregion


        #region Protected Members.
        protected abstract void InitializeModule();

        protected abstract bool IsModuleInitialized();
        #endregion


        #region Properties
        public virtual bool IsEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// True only after OnSuccess has set the base flag and the module also reports itself
        /// initialized; OnFailure or re-enabling the asset clears the base flag.
        /// </summary>
        public override bool IsInitialized
        {
            get { return base.IsInitialized && IsModuleInitialized(); }
        }
        #endregion


        #region Methods.
        public override void Initialize()
        {
            try
            {
                AttemptInitialization();
            }
            catch (Exception ex)
            {
                // When halting, OnFailure runs before the rethrow, so Failed listeners fire and
                // the flag is cleared before the exception reaches AppInitializer.
                if (m_HaltOnFailure)
                {
                    OnFailure();
                    throw;
                }
                else
                {
                    Debudge.LogWarning(DEBUG_TAG, ex.Message);
                }
                // The non-halting path logs only the message and returns normally, so the next
                // module in the array still runs.
                OnFailure();
            }
        }

        /// <summary>
        /// Always throws. The message is the concrete type name, followed by ": " and the reason
        /// when one is given, for example "TypeName: Module is disabled.".
        /// </summary>
        protected void Fail(string reason = null)
        {
            var type = GetType();
            string name = type.Name;

            if (!string.IsNullOrEmpty(reason))
            {
                name = string.Format("{0}: {1}", name, reason);
            }

            throw new ApplicationException(name);
        }

        private static string[] GetTypeNames(IList<ModuleInitializer> initializers)
        {
            var names = new List<string>();

            for (int i = 0; i < initializers.Count; i++)
            {
                ModuleInitializer initializer = initializers[i];
                if (initializer != null)
                {
                    Type type = initializer.GetType();

                    names.Add(type.Name);
                }
            }

            return names.ToArray();
        }

        /// <summary>
        /// Collects the same entries that IsInitializationComplete treats as blocking, so the
        /// failure message lists exactly the dependencies that caused it.
        /// </summary>
        private static IList<ModuleInitializer> GetUninitialized(IList<ModuleInitializer> initializers)
        {
            IList<ModuleInitializer> uninitialized = new List<ModuleInitializer>();

            if (initializers != null)
            {
                for (int i = 0; i < initializers.Count; i++)
                {
                    ModuleInitializer initializer = initializers[i];
                    if (initializer != null && !initializer.IsInitialized)
                    {
                        uninitialized.Add(initializer);
                    }
                }
            }

            return uninitialized;
        }

        private static bool IsInitializationComplete(IList<ModuleInitializer> initializers)
        {
            bool isComplete = true;

            if (initializers != null)
            {
                for (int i = 0; i < initializers.Count; i++)
                {
                    ModuleInitializer initializer = initializers[i];
                    if (initializer != null && !initializer.IsInitialized)
                    {
                        isComplete = false;
                        break;
                    }
                }
            }

            return isComplete;
        }

        private void AttemptInitialization()
        {
            // Check necessity of initialization.
            if (!IsInitializationComplete(m_Dependencies))
            {
                // Get dependency names (for debugging).
                IList<ModuleInitializer> uninitialized = GetUninitialized(m_Dependencies);
                string[] dependencyNames = GetTypeNames(uninitialized);

                string reason = string.Format("Uninitialized dependencies ({0}).", string.Join(", ", dependencyNames));

                Fail(reason);
            }
            else if (IsInitialized)
            {
                // An already-initialized module skips InitializeModule and just raises Succeeded
                // again.
                OnSuccess();
            }
            else if (IsEnabled)
            {
                // Perform module initialization.
                InitializeModule();
            }
            else
            {
                Fail("Module is disabled.");
            }
        }
        #endregion
    } // ModuleInitializer (class)
} // TelraTia.Initialization.Modules (namespace)
