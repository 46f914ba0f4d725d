/*
 * ScriptableObject base for configurations filled from JSON, which comes either from a local
 * cached file or from the data server client and reaches subclass fields through LoadFromJsonFile.
 * Load reads the cached file directly when the client does not exist yet; otherwise it queries the
 * client. The client returns a cached JSONFile, used only when caching is enabled, and later
 * delivers server data to OnDataServerResponse. Every path goes through Reload, which ignores
 * empty or unchanged content and raises Updated while playing. The OnEnable subscription repeats
 * the query when the client initialises after a cache load.
 */
using UnityEngine;
using System.Diagnostics;
using TelraTia.JsonUtilities;
using TelraTia.DataServerClientModule.Extensions;

namespace TelraTia.Configurations
{
    public abstract class DynamicConfiguration : ScriptableObject
    {
        private const string DEBUG_TAG = "DynamicConfiguration";

        public event System.Action<DynamicConfiguration> ServerResponseReceived
        {
            add { m_ServerResponseReceived += value; }
            remove { m_ServerResponseReceived -= value; }
        }

        [System.Obsolete("OnInternetStatusChange is obsolete and will be removed. Use RenmeRio instead.", true)]
        public event System.Action<bool> OnInternetStatusChange;

        public event System.Action<DynamicConfiguration> Updated
        {
            add { m_Updated += value; }
            remove { m_Updated -= value; }
        }

        [System.Obsolete("UpdatedFromServer is obsolete and will be removed. Use Updated instead.", true)]
        public event System.Action<DynamicConfiguration> UpdatedFromServer;

        protected abstract string Key { get; }

        /// <summary>
        /// True until the client or a response reports otherwise.
        /// </summary>
        protected bool m_IsGdprComplianceRequired = true;
        /// <summary>
        /// Last applied content, which Reload compares against to skip unchanged data.
        /// </summary>
        protected JSONFile m_Configuration = null;

        /// <summary>
        /// When false, Load deletes the cached copy and cached data is never applied, so only a
        /// live server response updates the fields.
        /// </summary>
        protected virtual bool IsCacheEnabled { get { return true; } }

        protected abstract void LoadFromJsonFile(JSONFile configuration);

        /// <summary>
        /// Backing events behind the public add and remove accessors.
        /// </summary>
        private event System.Action<DynamicConfiguration> m_ServerResponseReceived;
        private event System.Action<DynamicConfiguration> m_Updated;

        protected virtual void OnEnable()
        {
            DataServerClient.OnDataServerInitialized += OnDataServerClientInitialized;
        }

        protected virtual void OnDisable()
        {
            DataServerClient.OnDataServerInitialized -= OnDataServerClientInitialized;
        }

        /// <summary>
        /// Configurations are ScriptableObjects, so they are created through CreateInstance rather
        /// than a constructor.
        /// </summary>
        public static T Create<T>() where T : DynamicConfiguration
        {
            return CreateInstance<T>();
        }

        /// <summary>
        /// Loads the cached file (if enabled) and attempts to initiate a data server request for the given key
        /// </summary>
        /// <param name="key">The storage key (filename)</param>
        public virtual void Load(string key)
        {
            if (!IsCacheEnabled)
            {
                DataServerClient.DeleteFromCache(key);
            }

            string localFilePath = DataServerClient.GetLocalFilePath(key);
            bool dataServerClientNotInitialized = DataServerClient.IsInstanceNull;

            // The cache is read directly only when the client is not yet created, a local path
            // exists and caching is on; every other case queries the client.
            if (dataServerClientNotInitialized
                && !string.IsNullOrEmpty(localFilePath)
                && IsCacheEnabled)
            {
                JSONFile jsonFile = CreateInstance<JSONFile>();
                jsonFile.Initialize(localFilePath);
                Reload(jsonFile);
            }
            else
            {
                OnDataServerClientInitialized();
            }
        }

        public virtual void Load()
        {
            Load(Key);
        }

        /// <summary>
        /// The Conditional attribute removes calls outside editor builds, and Updated fires only
        /// while playing.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public virtual void OnFieldsModified()
        {
            if (Application.isPlaying)
            {
                InvokeUpdatedEvent(this);
            }
        }

        protected void InvokeUpdatedEvent(DynamicConfiguration configuration)
        {
            if (m_Updated != null)
            {
                m_Updated(configuration);
            }
        }

        protected virtual void Preprocess(JSONFile configuration) {}

        protected virtual void Reload(JSONFile configuration)
        {
            if (ContainsContent(configuration))
            {
                Preprocess(configuration);

                // The comparison runs after Preprocess, so filtered or overridden data that
                // matches the current data is neither reloaded nor announced.
                if (configuration.IsEqualByValue(m_Configuration))
                {
                    return;
                }

                m_Configuration = configuration;
                LoadFromJsonFile(m_Configuration);

                // Outside play mode, the fields update without raising any event.
                if (Application.isPlaying)
                {
                    Debudge.LogFormat(DEBUG_TAG, "Updated configuration: \"{0}\".", Key);
                    InvokeUpdatedEvent(this);
                }
            }
        }

        /// <summary>
        /// A null file, null Values or zero entries all count as empty, so Reload keeps the current
        /// configuration.
        /// </summary>
        private static bool ContainsContent(JSONFile configuration)
        {
            bool didContain = false;

            if (null != configuration)
            {
                var values = configuration.Values;
                if (values != null)
                {
                    didContain = (values.Count > 0);
                }
            }

            return didContain;
        }

        private void LoadFromJsonString(string json)
        {
            if (!string.IsNullOrEmpty(json))
            {
                JSONFile configuration = CreateInstance<JSONFile>();
                configuration.FileKey = Key;
                configuration.ParseFromString(json);
                Reload(configuration);
            }
        }

        private void OnDataServerClientInitialized()
        {
            m_IsGdprComplianceRequired = DataServerClient.Instance.IsGdprComplianceRequired(Key);
            // The callback receives the later server response; the file returned now is applied
            // only when caching is enabled.
            var configFile = DataServerClient.Instance.GetJSONFileForKey(Key, OnDataServerResponse);

            if (IsCacheEnabled)
            {
                Reload(configFile);
            }
        }

        private void OnDataServerResponse(DataServerRequest request)
        {
            if(null != request)
            {
                // The flag updates even on an error, but an errored response applies no data and
                // raises no event.
                m_IsGdprComplianceRequired = request.IsGdprComplianceRequired;

                if (!request.DidError)
                {
                    LoadFromJsonString(request.Data);

                    // Fires once the data is processed, even when that data was empty or
                    // unchanged.
                    if(m_ServerResponseReceived != null)
                    {
                        m_ServerResponseReceived(this);
                    }
                }
            }
        }
    }
}
