/*
 * Static helpers used during initialization. One loads a Resources asset and returns a clone of
 * it; the others apply DontDestroyOnLoad to, or clone, each non-null object in an argument list.
 * Each one tolerates null or empty input instead of throwing.
 */
using System.Collections.Generic;
using UnityEngine;


namespace TelraTia.Initialization
{
    /// <summary>
    /// Utility class for initializers.
    /// </summary>
    public static class InitializerUtility
    {
        #region Methods.
        /// <summary>
        /// Returns default(T), which is null for these reference types, when the path is null or
        /// empty or nothing of type T loads from it. The loaded asset itself is never returned,
        /// only an Instantiate copy of it.
        /// </summary>
        public static T CreateResourceInstance<T>(string path) where T : UnityEngine.Object
        {
            T resourceInstance = default(T);

            if (!string.IsNullOrEmpty(path))
            {
                // Load asset stored at the specified resource path.
                T resourceAsset = UnityEngine.Resources.Load<T>(path);

                // Create instance of the targeted resource.
                if (resourceAsset != null)
                {
                    resourceInstance = UnityEngine.Object.Instantiate(resourceAsset);
                }
            }

            return resourceInstance;
        }

        /// <summary>
        /// Calls UnityEngine.Object.DontDestroyOnLoad for the specified targets.
        /// </summary>
        public static void DontDestroyOnLoad(params UnityEngine.Object[] targets)
        {
            if (targets != null)
            {
                for (int i = 0; i < targets.Length; i++)
                {
                    UnityEngine.Object target = targets[i];
                    if (target != null)
                    {
                        UnityEngine.Object.DontDestroyOnLoad(target);
                    }
                }
            }
        }

        /// <summary>
        /// Instantiate the specified targets. 
        /// </summary>
        public static T[] Instantiate<T>(params T[] targets) where T : UnityEngine.Object
        {
            // Null targets are skipped, so the result can be shorter than the input; for example,
            // three targets with one null give two clones in their original order.
            var instantiations = new List<T>();

            if (targets != null) 
            {
                for (int i = 0; i < targets.Length; i++)
                {
                    T target = targets[i];
                    if (target != null)
                    {
                        T instantiation = UnityEngine.Object.Instantiate(target);
                        instantiations.Add(instantiation);
                    }
                }
            }

            return instantiations.ToArray();
        }
        #endregion
    } // InitializerUtility (class)
} // TelraTia.Initialization (namespace)
