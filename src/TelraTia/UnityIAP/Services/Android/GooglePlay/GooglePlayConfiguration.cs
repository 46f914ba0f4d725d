/*
 * Holds the Google Play store settings as a Unity asset, adding a runtime public key on top of the
 * shared store service configuration. Reload and the serialization callbacks add nothing beyond
 * the base.
 */
using UnityEngine;
using UnityEngine.Purchasing;

using TelraTia.UnityIAP.Configurations;
using TelraTia.UnityIAP.Security;

using JUObject = TelraTia.JsonUtilities.LandanoJsonExtensions;

namespace TelraTia.UnityIAP.Services.Android.GooglePlay
{
	[CreateAssetMenu(fileName = FILENAME, menuName = "ScriptableObjects/UnityIAP/Platform Configurations/" + DISPLAY_NAME)]
	public class GooglePlayConfiguration : StoreServiceConfiguration, ISerializationCallbackReceiver
	{
		private const string DISPLAY_NAME = "Google Play";
		private const string FILENAME = "GooglePlayConfiguration";

		/// <summary>
		/// Serialized with the asset but hidden from the inspector; GooglePlayAppReceipt uses this
		/// key to build its validator.
		/// </summary>
		[HideInInspector]
		[Header("Platform-Specific Settings")]
		[SerializeField]
		private InAppSecret m_RuntimePublicKey;

		public GooglePlayConfiguration () : base() { }

		#region Properties

		public InAppSecret PublicKey
		{
			get { return m_RuntimePublicKey; }
		}

		public override string DisplayName
		{
			get { return DISPLAY_NAME; }
		}

		#endregion

		#region StoreServiceConfiguration Methods

		protected override void Reload (JsonUtilities.JSONFile configuration)
		{
			base.Reload(configuration);
		}

		#endregion

		#region ISerializationCallbackReceiver Methods

		public void OnAfterDeserialize ()
		{
		}

		public void OnBeforeSerialize ()
		{
		}

		#endregion

		/// <summary>
		/// These empty subclasses hide the base Keys and Defaults nested types without adding
		/// entries, so lookups use the base values.
		/// </summary>
		new private sealed class Keys : StoreServiceConfiguration.Keys
		{
			public Keys ()
				: base()
			{ }

		}

		new private sealed class Defaults : StoreServiceConfiguration.Defaults
		{
			public Defaults ()
				: base()
			{ }

		}
	}
}
