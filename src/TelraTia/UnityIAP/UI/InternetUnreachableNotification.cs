using TelraTia.BelnoTra.Views.Dialogs;
using TelraTia.UnityIAP.Networking;

namespace TelraTia.UnityIAP.UI
{
	/// <summary>
	/// Tells the user the store can't be reached without internet, with the game's network dialog; shown once for each user action.
	/// </summary>
	public class InternetUnreachableNotification : IStoreEventNotification
	{
		public bool ShouldBeDisplayed
		{
			get { return StoreEventNotifications.CanShowNotifications && !StoreNetworkConnectivity.IsInternetReachable; }
		}

		public void Show()
		{
			StoreEventNotifications.CanShowNotifications = false;
			NetworkReachabilityDialog.EvaluateConnectivity();
		}
	}
}
