/*
 * Turns initialization and purchase failure reasons into readable messages through two lookup
 * tables that the static constructor fills once; a reason without an entry gets an empty string.
 */
using System.Collections.Generic;

namespace TelraTia.UnityIAP.Constants
{
    internal static class ErrorMessages
    {
        /// <summary>
        /// Read-only references to dictionaries built in the static constructor; nothing writes to
        /// them after that.
        /// </summary>
        private static readonly IDictionary<eInitializationFailureReason, string> INITIALIZATION_FAILURE_REASON;
        private static readonly IDictionary<ePurchaseFailureReason, string> PURCHASE_FAILURE_REASONS;

        public static string GetMessage(eInitializationFailureReason reason)
        {
            string result = string.Empty;

            // ContainsKey guards the indexer, which would throw KeyNotFoundException for any enum
            // value not listed in the constructor.
            if (INITIALIZATION_FAILURE_REASON.ContainsKey(reason))
            {
                result = INITIALIZATION_FAILURE_REASON[reason];
            }

            return (result);
        }

        public static string GetMessage(ePurchaseFailureReason reason)
        {
            string result = string.Empty;

            if (PURCHASE_FAILURE_REASONS.ContainsKey(reason))
            {
                result = PURCHASE_FAILURE_REASONS[reason];
            }

            return (result);
        }

        /// <summary>
        /// Runs once, before the first GetMessage call, so both tables are complete whenever a
        /// message is requested. Add throws on a repeated key, so each reason may appear at most
        /// once per table.
        /// </summary>
        static ErrorMessages()
        {
            Dictionary<eInitializationFailureReason, string> initializationFailureReason = new Dictionary<eInitializationFailureReason, string>();
            {
                initializationFailureReason.Add(eInitializationFailureReason.AppNotKnown, "The store reported the app as unknown.");
                // Only these four initialization reasons have text; any other value yields an
                // empty message.
                initializationFailureReason.Add(eInitializationFailureReason.NoProductsAvailable, "No products available for purchase.");
                initializationFailureReason.Add(eInitializationFailureReason.PurchasingUnavailable, "In-app purchases are disabled in device settings.");
                initializationFailureReason.Add(eInitializationFailureReason.PurchasingServiceNotEnabled, "The Unity IAP plugin is installed, but is not enabled. Please enable Unity IAP in the Services window.");
            }
            INITIALIZATION_FAILURE_REASON = initializationFailureReason;

            Dictionary<ePurchaseFailureReason, string> purchaseFailureReason = new Dictionary<ePurchaseFailureReason, string>();
            {
                // Each purchase reason listed here maps to one fixed English sentence, with no
                // per-locale text.
                purchaseFailureReason.Add(ePurchaseFailureReason.DuplicateTransaction, "The transaction has already been completed successfully.");
                purchaseFailureReason.Add(ePurchaseFailureReason.ExistingPurchasePending, "A purchase was already in progress when a new purchase was requested.");
                purchaseFailureReason.Add(ePurchaseFailureReason.PaymentDeclined, "There was a problem with the payment.");
                purchaseFailureReason.Add(ePurchaseFailureReason.ProductUnavailable, "The product is not available to purchase on the store.");
                purchaseFailureReason.Add(ePurchaseFailureReason.PurchasingUnavailable, "The system purchasing feature is unavailable.");
                purchaseFailureReason.Add(ePurchaseFailureReason.SignatureInvalid, "Signature validation of the purchase's receipt failed.");
                purchaseFailureReason.Add(ePurchaseFailureReason.Unknown, "An unrecognized problem occurred.");
                purchaseFailureReason.Add(ePurchaseFailureReason.UserCancelled, "The user opted to cancel rather than proceed with the purchase.");
            }
            PURCHASE_FAILURE_REASONS = purchaseFailureReason;
        }
    }
}
