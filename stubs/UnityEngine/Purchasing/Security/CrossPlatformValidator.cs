// Stand-in for UnityEngine.Purchasing.Security.CrossPlatformValidator (Unity IAP, not available here): accepts a
// Google Play receipt only when the stand-in store signed it for this Google public key and this app; every
// other receipt is refused with an IAPSecurityException.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing.Security
{
    public class CrossPlatformValidator
    {
        private readonly byte[] m_GooglePublicKey;
        private readonly string m_AppBundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            m_GooglePublicKey = googlePublicKey;
            m_AppBundleId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            Dictionary<string, object> wrapper = MiniJson.JsonDecode(unityIAPReceipt) as Dictionary<string, object>;
            if (wrapper == null || !(wrapper.TryGetValue("Store", out object store) && (store as string) == "GooglePlay"))
            {
                throw new IAPSecurityException("Only Google Play receipts can be validated.");
            }
            if (m_GooglePublicKey == null || m_GooglePublicKey.Length == 0)
            {
                throw new IAPSecurityException("No Google public key.");
            }
            Dictionary<string, object> payload = MiniJson.JsonDecode(wrapper.TryGetValue("Payload", out object p) ? p as string : null) as Dictionary<string, object>;
            string json = payload != null && payload.TryGetValue("json", out object j) ? j as string : null;
            string signature = payload != null && payload.TryGetValue("signature", out object s) ? s as string : null;
            // Checks this store's own HMAC signature, which uses the key only as text mixed into
            // the hash, where Unity IAP verifies Google's RSA signature against the key.
            if (!StandInBilling.IsSigned(json, signature, Convert.ToBase64String(m_GooglePublicKey)))
            {
                throw new IAPSecurityException("Invalid signature.");
            }
            Dictionary<string, object> purchase = (Dictionary<string, object>)MiniJson.JsonDecode(json);
            string packageName = (string)purchase["packageName"];
            if (packageName != m_AppBundleId)
            {
                throw new IAPSecurityException("The receipt belongs to another app.");
            }
            DateTime purchaseTime = DateTimeOffset.FromUnixTimeMilliseconds(Convert.ToInt64(purchase["purchaseTime"], CultureInfo.InvariantCulture)).UtcDateTime;
            GooglePurchaseState state = (GooglePurchaseState)Convert.ToInt32(purchase["purchaseState"], CultureInfo.InvariantCulture);
            return new IPurchaseReceipt[]
            {
                new GooglePlayReceipt((string)purchase["productId"], (string)purchase["orderId"], packageName, (string)purchase["purchaseToken"], purchaseTime, state)
            };
        }
    }
}
