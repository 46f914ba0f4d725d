using System;

namespace TelraTia.UnityIAP.Security
{
	/// <summary>
	/// A product's receipt as the store validated it.
	/// </summary>
	public interface IStoreProductReceipt
	{
		bool IsValid { get; }
		bool IsCancelled { get; }
		DateTime PurchaseDate { get; }
		DateTime InitialPurchaseDate { get; }
		DateTime ExpirationDate { get; }
		UnityEngine.Purchasing.UnifiedReceipt UnifiedReceipt { get; }
	}
}
