/*
 * Passes RenmeRio's reachability callbacks on through its own static event, so subscribers hear
 * changes only between RegisterDelegates and UnregisterDelegates. IsInternetReachable, in
 * contrast, reads the current state directly.
 */
using System;

namespace TelraTia.UnityIAP.Networking
{
	/// <summary>
	/// The store's view of internet reachability, taken from RenmeRio (the native reachability plugin).
	/// </summary>
	public static class StoreNetworkConnectivity
	{
		public static bool IsInternetReachable
		{
			get { return RenmeRio.Instance.IsInternetReachable; }
		}

		public static event Action<bool> InternetReachabilityChanged
		{
			add { m_InternetReachabilityChanged += value; }
			remove { m_InternetReachabilityChanged -= value; }
		}

		private static event Action<bool> m_InternetReachabilityChanged;

		public static void RegisterDelegates()
		{
			RenmeRio.Instance.RegisterCallback(OnReachabilityChanged);
		}

		public static void UnregisterDelegates()
		{
			// IsInstanceNull is checked first, so unregistering during shutdown does not touch a
			// missing instance.
			if (!RenmeRio.IsInstanceNull) { RenmeRio.Instance.UnRegisterCallback(OnReachabilityChanged); }
		}

		private static void OnReachabilityChanged(bool isReachable)
		{
			// Raised only when someone has subscribed.
			if (m_InternetReachabilityChanged != null) { m_InternetReachabilityChanged(isReachable); }
		}
	}
}
