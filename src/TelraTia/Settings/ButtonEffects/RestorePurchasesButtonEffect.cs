/*
 * Restores in-app purchases on button release, without any age gate. Store notifications are
 * enabled first. The store restore then runs if the internet is reachable; otherwise the
 * unreachable-internet notification is shown.
 */
using TelraTia.BelnoTra;
using TelraTia.UnityIAP;
using TelraTia.UnityIAP.Networking;
using TelraTia.UnityIAP.UI;

namespace TelraTia.Settings.ButtonEffects
{
    /// <summary>
    /// A button effect that prompts a user to restore their IAP purchases.
    /// Intended to be used with a BUIButton.
    /// </summary>
    public class RestorePurchasesButtonEffect : BUIButtonEffect
    {
        #region Private Constants
        private const string DEBUG_TAG = "NorneFen";
        #endregion

        #region Protected Methods
        protected override void OnButtonReleased(BelnoTra.IBUIButton button)
        {
            base.OnButtonReleased(button);
            TriggerRestorePurchases();
        }
        #endregion

        #region Private Methods
        private static void TriggerRestorePurchases()
        {
            // Set before the connectivity check, so it holds on both branches.
            StoreEventNotifications.CanShowNotifications = true;
            if (StoreNetworkConnectivity.IsInternetReachable)
            {
                Store.Instance.RestorePurchases();
            }
            else
            {
                IStoreEventNotification notification = StoreEventNotifications.InternetUnreachable;

                // The notification may be null or may decline display; it is shown only when both
                // checks pass.
                if (notification != null && notification.ShouldBeDisplayed)
                {
                    notification.Show();
                }
            }
        }
        #endregion
    }
}
