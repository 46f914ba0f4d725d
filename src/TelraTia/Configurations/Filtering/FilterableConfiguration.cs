/*
 * Extends DynamicConfiguration so that each JSON file passes through filters and then through
 * caller-set overrides before it is compared and applied. Each entry under the "Filters" key names
 * an IFilter type, which is resolved in this class's namespace and created by reflection. That
 * filter then receives this configuration and the entry's value. Overrides run after all filters
 * and overwrite top-level values by key.
 */
using System;
using System.Collections;
using UnityEngine;
using TelraTia.JsonUtilities;

namespace TelraTia.Configurations.Filtering
{
    public abstract class FilterableConfiguration : DynamicConfiguration
    {
        private static readonly string DEBUG_TAG = typeof(FilterableConfiguration).Name;
        private const string ROOT_JSON_KEY = "Filters";

        /// <summary>
        /// Keys and values copied from SetOverrides and written into each incoming file.
        /// </summary>
        private readonly Hashtable m_Overrides = new Hashtable();

        protected override void Preprocess(JSONFile jsonFile)
        {
            base.Preprocess(jsonFile);
            ProcessFilters(jsonFile, this);
            ApplyOverrides(jsonFile, m_Overrides);
        }

        public void SetOverrides(Hashtable overrides)
        {
            // Replaces all overrides, and null clears them. They apply on the next Reload, not to
            // data already loaded.
            m_Overrides.Clear();

            if (null != overrides)
            {
                foreach (DictionaryEntry entry in overrides)
                {
                    m_Overrides[entry.Key] = entry.Value;
                }
            }
        }

        private static void ApplyOverrides(JSONFile jsonFile, Hashtable overrides)
        {
            if ((null != jsonFile) && (null != overrides))
            {
                var values = jsonFile.Values;
                if (null != values)
                {
                    foreach (DictionaryEntry entry in overrides)
                    {
                        // Indexer assignment adds missing keys and replaces existing ones.
                        values[entry.Key] = entry.Value;
                    }
                }
            }
        }

        private static T CreateInstance<T>(string typeName, string typeNamespace)
        {
            T instance = default(T);

            if (!string.IsNullOrEmpty(typeName))
            {
                string className = typeName;
                if (!string.IsNullOrEmpty(typeNamespace))
                {
                    // Example: typeName "X" with namespace "TelraTia.Configurations.Filtering"
                    // gives "TelraTia.Configurations.Filtering.X". Without an assembly name,
                    // Type.GetType searches only the calling assembly and mscorlib.
                    className = string.Format("{0}.{1}", typeNamespace, className);
                }

                Type typeClass = Type.GetType(className);

                try
                {
                    // An unknown name yields a null Type, and Activator throws; a type that does
                    // not implement T fails the cast. Both cases are caught and logged and return
                    // default, so that filter is skipped.
                    instance = (T) Activator.CreateInstance(typeClass);
                }
                catch
                {
                    instance = default(T);

                    LogExceptionFormat("Invalid filter type: \"{0}\".", className);
                }
            }

            return instance;
        }

        private static T GetRootObject<T>(JSONFile jsonFile, string key)
        {
            T shaders = default(T);

            if (null != jsonFile)
            {
                Hashtable values = jsonFile.Values;
                if ((null != values) && !string.IsNullOrEmpty(key))
                {
                    shaders = values.GetValue<T>(key, default(T));
                }
            }

            return shaders;
        }

        private static void ProcessFilters(JSONFile jsonFile, FilterableConfiguration configuration)
        {
            if (null != jsonFile)
            {
                Hashtable filtersContainer = GetRootObject<Hashtable>(jsonFile, ROOT_JSON_KEY);
                if (null != filtersContainer)
                {
                    // Filter types are resolved in FilterableConfiguration's namespace, whatever
                    // namespace the subclass uses.
                    Type configType = typeof(FilterableConfiguration);
                    foreach (DictionaryEntry entry in filtersContainer)
                    {
                        string typeName = entry.Key as string;
                        object filter = entry.Value;

                        // Entries with non-string keys or null values are skipped.
                        if (!string.IsNullOrEmpty(typeName)
                            && (null != filter))
                        {
                            IFilter instance = CreateInstance<IFilter>(typeName, configType.Namespace);

                            if (null != instance)
                            {
                                instance.Process(configuration, filter);
                            }
                        }
                    }
                }
            }
        }

        private static void LogExceptionFormat(string message, params object[] args)
        {
            Debudge.LogExceptionFormat(DEBUG_TAG, message, args);
        }
    }
}
