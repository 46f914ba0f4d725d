namespace TelraTia.UnityIAP
{
	/// <summary>
	/// Why a purchase failed. The first members follow Unity's PurchaseFailureReason in its order, so a Unity reason casts to this one.
	/// </summary>
	public enum ePurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown,
		InternetUnreachable,
		PurchasingRestricted,
		MissingStoreProduct
	}
}
