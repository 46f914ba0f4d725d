/*
 * Holds the Apple App Store settings that AppleAppStoreService reads: whether the sandbox
 * simulates the ask-to-buy flow, and the root certificate used to validate receipts.
 * CreateAssetMenu makes it a ScriptableObject asset created from the editor menu. Both values are
 * serialized fields exposed through read-only properties.
 */
using TelraTia.JsonUtilities;
using TelraTia.UnityIAP.Security;


using UnityEngine;

namespace TelraTia.UnityIAP.Services.AppleAppStore
{
    [CreateAssetMenu(fileName = FILENAME, menuName = "ScriptableObjects/UnityIAP/Platform Configurations/Apple App Store")]
    public class AppleAppStoreConfiguration : StoreServiceConfiguration, ISerializationCallbackReceiver
    {
        private class Keys : StoreServiceConfiguration.Keys
        {
        }

        private class Defaults : StoreServiceConfiguration.Defaults
        {
        }

        private const string DEFAULT_ROOT_CERTIFICATE_RESOURCE_PATH = "AppleIncRootCertificate.cer";
        private const string DISPLAY_NAME = "Apple App Store";
        private const string  FILENAME = "AppleAppStoreConfiguration";

        [Header("Platform-Specific Settings")]
        [Tooltip("A boolean value that produces an \"ask to buy\" flow for this payment in the sandbox.")]
        [SerializeField]
        private bool m_SimulateAskToBuy;

        /// <summary>
        /// Hidden in the Inspector but still serialized, so it is saved with the asset without
        /// being edited there; the service passes it to AppleAppReceipt whenever receipts are
        /// validated.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private InAppSecret m_RuntimeRootCertificate;

        public InAppSecret RootCertificate
        {
            get { return m_RuntimeRootCertificate; }
        }

        public bool SimulateAskToBuy
        {
            get { return m_SimulateAskToBuy; }
        }

        public override string DisplayName
        {
            get { return DISPLAY_NAME; }
        }

        private void Reset()
        {
        }

        protected override void Reload(JSONFile configuration)
        {
        }

        public void OnAfterDeserialize()
        {
        }

        public void OnBeforeSerialize()
        {
        }
    }
}
