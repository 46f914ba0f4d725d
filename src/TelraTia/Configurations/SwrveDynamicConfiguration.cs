/*
 * Configuration base that reloads itself whenever Swrve reports initialization, and during
 * preprocessing has the loaded JSON update from Swrve, optionally tagged with the SDK's current
 * resource version. OnEnable and OnDisable attach and detach the same handler. On each signal, a
 * JSONFile is built and passed to Reload.
 */
using System;
using TelraTia.JsonUtilities;
using TelraTia.DataServerClientModule.Extensions;

namespace TelraTia.Configurations
{
	public abstract class SwrveDynamicConfiguration : Filtering.FilterableConfiguration
	{
		#region Events

		/// <summary>
		/// The true flag makes any use of this event a compile error rather than a warning.
		/// </summary>
		[Obsolete("UpdatedFromSwrve is obsolete and will be removed. Use Updated instead.", true)]
		public event Action<SwrveDynamicConfiguration>          UpdatedFromSwrve;

		#endregion

		#region Fields

		/// <summary>
		/// When true, Preprocess passes the SDK resource version to UpdateFromSwrve; when false it
		/// passes null.
		/// </summary>
		private bool m_UseVersionedResources = true;

		#endregion

		protected SwrveDynamicConfiguration()
			: base()
		{
			// Intentionally left empty
		}

		#region Properties

		public bool UseVersionedResources
		{
			get { return m_UseVersionedResources; }
			set { m_UseVersionedResources = value; }
		}

		[Obsolete("UseVersionedSwrveResources is obsolete and will be removed. Use UseVersionedResources instead.", true)]
		protected virtual bool UseVersionedSwrveResources
		{
			get { return UseVersionedResources; }
		}

		#endregion

		protected override void OnEnable()
		{
			base.OnEnable();

			// Subscribing to this static event keeps a reference to this object until OnDisable
			// removes it.
			SwrveComponent.m_OnSwrveInitialized += OnSwrveResourcesUpdated;
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			SwrveComponent.m_OnSwrveInitialized -= OnSwrveResourcesUpdated;
		}

		/// <summary>
		/// Preprocesses the configuration loaded from the json file loaded on disk before overrides are applied.
		/// </summary>
		/// <param name="configuration">Configuration.</param>
		protected override void Preprocess(JSONFile configuration)
		{
			base.Preprocess(configuration);

			// Use values from swrve by default
			if (configuration != null)
			{
				string resourceVersion = null;

				if (m_UseVersionedResources)
				{
					resourceVersion = GetResourceVersion();
				}

				configuration.UpdateFromSwrve(resourceVersion);
			}
		}

		[Obsolete("OnSwrveUpdatedJsonFile() is obsolete. Use LoadFromJsonFile() instead.", true)]
		protected virtual void OnSwrveUpdatedJsonFile(JSONFile configuration) { /* Intentionally left empty for implmentation */ }

		#region Event Handlers

		private static string GetResourceVersion()
		{
			// Each missing link (component, SDK, initialisation, resource manager) leaves the
			// result null.
			string resourceVersion = null;

			if (!SwrveComponent.IsInstanceNull)
			{
				SwrveSDK sdk = SwrveComponent.Instance.SDK;

				if (sdk != null
				&& sdk.Initialised)
				{
					global::Swrve.ResourceManager.SwrveResourceManager resourceManager = sdk.ResourceManager;

					if (resourceManager != null)
					{
						resourceVersion = resourceManager.ResourceVersion;
					}
				}
			}

			return resourceVersion;
		}

		private void OnSwrveResourcesUpdated()
		{
			JSONFile file = null;

			// With no configuration loaded yet, an empty JSONFile is created; otherwise the
			// current one is cloned and that clone is reloaded.
			if (m_Configuration == null)
			{
				file = JSONFile.CreateInstance<JSONFile>();
			}
			else
			{
				file = m_Configuration.Clone();
			}

			Reload(file);
		}

		#endregion
	}
}
