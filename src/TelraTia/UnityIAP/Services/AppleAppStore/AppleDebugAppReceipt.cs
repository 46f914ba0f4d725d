/*
 * A ScriptableObject asset, created from the editor menu, that produces Apple-shaped purchase
 * receipts for debug use. It fills the Apple-only dates on top of the receipt the generic debug
 * base builds, and reads its JSON configuration from a path derived from its Key.
 */
using TelraTia.JsonUtilities;
using TelraTia.UnityIAP.Constants;
using TelraTia.UnityIAP.Security;
using TelraTia.UnityIAP.Services.AppleAppStore;

using System;

using UnityEngine;
using UnityEngine.Purchasing;

namespace TelraTia.UnityIAP.Services.AppleAppStore
{
    [CreateAssetMenu(fileName = FILE_NAME, menuName = "ScriptableObjects/UnityIAP/Receipts/Apple App Receipt")]
    public class AppleDebugAppReceipt : DebugAppReceipt<ApplePurchaseReceipt>
    {
        private class Keys : DebugAppReceipt<ApplePurchaseReceipt>.Keys
        {
        }

        private class Defaults : DebugAppReceipt<ApplePurchaseReceipt>.Defaults
        {
        }

        private static readonly TimeSpan DEBUG_SUBSCRIPTION_DURATION = new TimeSpan(0, 5, 0);
        private const string DISPLAY_NAME = "Apple App Receipt";
        private const string FILE_NAME    = "AppleDebugAppReceipt";

        /// <summary>
        /// The original purchase date is set to the purchase date. Subscriptions also expire
        /// DEBUG_SUBSCRIPTION_DURATION later, so a purchase at 10:00 expires at 10:05. Other
        /// product types keep the expiration the base produced.
        /// </summary>
        protected override ApplePurchaseReceipt CreatePurchaseReceipt(Product product, DateTime purchaseDate)
        {
            ApplePurchaseReceipt receipt = base.CreatePurchaseReceipt(product, purchaseDate);

            if (receipt != null)
            {
                receipt.originalPurchaseDate = purchaseDate;

                ProductDefinition definition = GetProductDefinition(product);

                if (definition != null && definition.type == ProductType.Subscription)
                {
                    receipt.subscriptionExpirationDate = purchaseDate + DEBUG_SUBSCRIPTION_DURATION;
                }
            }

            return receipt;
        }

        protected override string GetJsonConfigurationFilePath()
        {
            return GetAbsoluteFilePath(Key);
        }
    }
}
