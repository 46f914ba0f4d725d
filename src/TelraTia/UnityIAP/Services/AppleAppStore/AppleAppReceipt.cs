/*
 * Wraps a product's Apple App Store receipt data as a list of ApplePurchaseReceipt entries, and
 * answers date and cancellation questions from the most recent entry. The list comes from one of
 * three sources: the base constructor given a Product, a base64 app receipt in the Apple
 * configuration that is decoded and checked against a root certificate, or a list passed in
 * directly. The generic base supplies validation, debug receipts and the most-recent lookup, and
 * it calls the overrides here.
 */
using TelraTia.UnityIAP.Debugging;
using TelraTia.UnityIAP.Security;

using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace TelraTia.UnityIAP.Services.AppleAppStore
{
    internal class AppleAppReceipt : AppReceipt<ApplePurchaseReceipt>
    {
        public AppleAppReceipt(Product product, InAppSecret rootCertificate)
        : base(product, rootCertificate)
        {
        }

        /// <summary>
        /// m_Receipts is set to null when the configuration, certificate or app receipt is missing,
        /// or when decoding or validation fails; see CreateInternalReceipts.
        /// </summary>
        public AppleAppReceipt(IAppleConfiguration config, InAppSecret rootCertificate)
        {
            m_Receipts = CreateInternalReceipts(config, rootCertificate);
        }

        public AppleAppReceipt(IList<ApplePurchaseReceipt> receipts)
        {
            m_Receipts = receipts;
        }

        /// <summary>
        /// Returns null when there is no secret. The first constructor argument is the Google Play
        /// public key slot and is left null, so only the Apple root certificate bytes and AppID are
        /// used.
        /// </summary>
        protected override CrossPlatformValidator CreateValidator(InAppSecret secret)
        {
            CrossPlatformValidator validator = null;

            if (secret != null)
            {
                validator = new CrossPlatformValidator(null, secret.Bytes, AppID);
            }

            return validator;
        }

        protected override IPurchaseReceipt[] GetDebugPurchaseReceipts(Product product)
        {
            return GetDebugReceipts<AppleDebugAppReceipt>(product);
        }

        protected override DateTime GetInitialPurchaseDate(IList<ApplePurchaseReceipt> receipts)
        {
            ApplePurchaseReceipt receipt = GetMostRecentReceipt(receipts);

            // With no receipt the result is default(DateTime), which is DateTime.MinValue.
            return receipt != null ? receipt.originalPurchaseDate : default(DateTime);
        }

        /// <summary>
        /// Starts from the base result, so a null or empty list still returns what the base gives.
        /// Any most-recent receipt replaces that value with its subscriptionExpirationDate.
        /// </summary>
        protected override DateTime GetMostRecentExpirationDate(IList<ApplePurchaseReceipt> receipts)
        {
            DateTime expiration = base.GetMostRecentExpirationDate(receipts);
            ApplePurchaseReceipt receipt = GetMostRecentReceipt(receipts);

            if (receipt != null)
            {
                expiration = receipt.subscriptionExpirationDate;
            }

            return expiration;
        }

        protected override bool IsPurchaseCancelled()
        {
            ApplePurchaseReceipt receipt = GetMostRecentReceipt(m_Receipts);

            // A cancellationDate equal to default(DateTime) counts as not cancelled;
            // ApplePurchaseReceipt.LoadPurchaseData keeps that value unconverted so this test
            // holds.
            return receipt != null && receipt.cancellationDate != default(DateTime);
        }

        /// <summary>
        /// Returns null when either input is null, when the receipt string is null or empty, or
        /// when decoding or validation throws; exceptions are logged, not rethrown. On success each
        /// in-app entry becomes one ApplePurchaseReceipt, in the same order.
        /// </summary>
        private static ApplePurchaseReceipt[] CreateInternalReceipts(IAppleConfiguration config, InAppSecret rootCertificate)
        {
            ApplePurchaseReceipt[] results = null;

            if (config != null && rootCertificate != null)
            {
                string appReceipt = config.appReceipt;

                if (!string.IsNullOrEmpty(appReceipt))
                {
                    try
                    {
                        byte[] dataFromReceipt = Convert.FromBase64String(appReceipt);
                        AppleValidator validator = new AppleValidator(rootCertificate.Bytes);
                        AppleReceipt receipt = validator.Validate(dataFromReceipt);

                        results = Array.ConvertAll<AppleInAppPurchaseReceipt, ApplePurchaseReceipt>(receipt.inAppPurchaseReceipts, ToApplePurchaseReceipt);
                    }
                    catch (Exception e)
                    {
                        Log.Exception(e);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// The product argument is passed as null. A null input still yields an empty
        /// ApplePurchaseReceipt, so ConvertAll never produces null elements.
        /// </summary>
        private static ApplePurchaseReceipt ToApplePurchaseReceipt(IPurchaseReceipt receipt)
        {
            ApplePurchaseReceipt payload = new ApplePurchaseReceipt();

            if (receipt != null)
            {
                payload.LoadPurchaseData(receipt, null);
            }
            return payload;
        }
    }
}
