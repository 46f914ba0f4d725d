/*
 * Detects subscription status changes by comparing each subscription product's current flags with
 * the flags it saved at the previous Refresh. It stores the new flags, then raises one event for
 * each flag newly gained, followed by StatusChanged. Nothing is checked between calls, so a change
 * is only seen when Refresh runs.
 */
using System;
using TelraTia.UnityIAP.Products;
using Flags = TelraTia.UnityIAP.Products.SubscriptionStoreProduct.eStatusFlags;

namespace TelraTia.UnityIAP.Subscriptions
{
	/// <summary>
	/// Compares each subscription's status with the status saved at the last refresh and raises what changed:
	/// started, renewed (active again after it had expired, or a renewal), cancelled, expired.
	/// </summary>
	public class SubscriptionEvents
	{
		private readonly Store m_Store;

		public event Action<SubscriptionStoreProduct> Cancelled;
		public event Action<SubscriptionStoreProduct> Expired;
		public event Action<SubscriptionStoreProduct> Started;
		public event Action<SubscriptionStoreProduct> Renewed;
		public event Action<SubscriptionStoreProduct> StatusChanged;

		public SubscriptionEvents(Store store)
		{
			m_Store = store;
		}

		public void Refresh()
		{
			if (m_Store == null) { return; }

			foreach (SubscriptionStoreProduct product in m_Store.GetProductsOfType<SubscriptionStoreProduct>())
			{
				// Untrusted is masked out of both sides, so a change in that flag alone neither
				// counts as a change nor is ever saved.
				Flags saved = product.SavedStatusFlags & ~Flags.Untrusted;
				Flags current = product.StatusFlags & ~Flags.Untrusted;
				if (saved == current) { continue; }

				// Saved before raising, so a handler that calls Refresh again sees no difference
				// and does not raise the same events twice.
				product.SavedStatusFlags = current;

				if (Gained(saved, current, Flags.Active))
				{
					// Example: saved Expired and current Active gives Renewed; saved Cancelled and
					// current Active gives Started, unless the product reports IsRenewed.
					Raise((Has(saved, Flags.Expired) || product.IsRenewed) ? Renewed : Started, product);
				}
				if (Gained(saved, current, Flags.Cancelled)) { Raise(Cancelled, product); }
				if (Gained(saved, current, Flags.Expired)) { Raise(Expired, product); }
				Raise(StatusChanged, product);
			}
		}

		private static bool Has(Flags flags, Flags flag)
		{
			return (flags & flag) == flag;
		}

		private static bool Gained(Flags before, Flags after, Flags flag)
		{
			return !Has(before, flag) && Has(after, flag);
		}

		private static void Raise(Action<SubscriptionStoreProduct> handler, SubscriptionStoreProduct product)
		{
			if (handler != null) { handler(product); }
		}
	}
}
