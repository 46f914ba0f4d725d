using TelraTia.JsonUtilities;
using TelraTia.UnityIAP.Security;
using UnityEngine;


namespace TelraTia.UnityIAP.Services.Android.Amazon
{
	/// <summary>
	/// The configuration for Amazon-specific components.
	/// </summary>
	[CreateAssetMenu(fileName = FILE_NAME, menuName = "ScriptableObjects/UnityIAP/Platform Configurations/Amazon")]
	public class AmazonConfiguration : StoreServiceConfiguration, ISerializationCallbackReceiver
	{
		#region Backing Fields

		/// <summary>
		/// The developer's shared secret used at runtime.
		/// </summary>
		[SerializeField, HideInInspector]
        private InAppSecret m_RuntimeDeveloperSharedSecret;
		
		#endregion


		#region Public Properties

		/// <summary>
		/// Gets the developer's shared secret.
		/// </summary>
		/// <value>The developer's shared secret.</value>
		public InAppSecret DeveloperSharedSecret { get { return m_RuntimeDeveloperSharedSecret; } }
		
		/// <summary>
		/// Gets the configuration display name.
		/// </summary>
		/// <value>The configuration display name.</value>
		public override string DisplayName { get { return DISPLAY_NAME; } }

		#endregion

		#region Base Class Overrides

		protected override void Reload(JSONFile configuration)
        {
            // Nothing here at present
        }

		#endregion


		#region ISerializationCallbackReceiver Implementation

		public void OnAfterDeserialize() { }

		public void OnBeforeSerialize() { }

		#endregion


		#region Key and Value Defaults

		private class Keys : StoreServiceConfiguration.Keys
        {

        }

		private class Defaults : StoreServiceConfiguration.Defaults
        {
			
		}

		#endregion

		const string DISPLAY_NAME = "Amazon";
		const string FILE_NAME = "AmazonConfiguration";
	}
}
