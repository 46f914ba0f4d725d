using TelraTia.UnityIAP.Products;

namespace TelraTia.UnityIAP.UI
{
	/// <summary>
	/// The notifications the store shows in answer to a user's action (CanShowNotifications starts set, and is set again when the user buys or restores).
	/// </summary>
	public static class StoreEventNotifications
	{
		private static readonly IStoreEventNotification m_InternetUnreachable = new InternetUnreachableNotification();

		public static bool CanShowNotifications { get; set; } = true;

		public static IStoreEventNotification InternetUnreachable
		{
			get { return m_InternetUnreachable; }
		}

		public static void RegisterDelegates()
		{
			Store.PurchaseFailed -= OnPurchaseFailed;
			Store.PurchaseFailed += OnPurchaseFailed;
		}

		public static void UnregisterDelegates()
		{
			Store.PurchaseFailed -= OnPurchaseFailed;
		}

		private static void OnPurchaseFailed(StoreProduct product, ePurchaseFailureReason reason)
		{
			if (reason == ePurchaseFailureReason.InternetUnreachable && m_InternetUnreachable.ShouldBeDisplayed)
			{
				m_InternetUnreachable.Show();
			}
		}
	}
}
