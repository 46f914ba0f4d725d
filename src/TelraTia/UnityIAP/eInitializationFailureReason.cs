namespace TelraTia.UnityIAP
{
	/// <summary>
	/// Why the store failed to initialize. The first members follow Unity's InitializationFailureReason in its order, so a Unity reason casts to this one.
	/// </summary>
	public enum eInitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown,
		PurchasingServiceNotEnabled
	}
}
