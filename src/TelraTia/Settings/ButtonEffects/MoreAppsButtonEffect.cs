using TelraTia.BelnoTra.Views.Dialogs;
using TelraTia.MoreApps;
using UnityEngine;

namespace TelraTia.Settings.ButtonEffects
{
    /// <summary>
    /// A button effect that overrides standard Age Gate logic
    /// to provide the ability to Open the Publishers url.
    /// Intended to be used with a BUIButton.
    /// </summary>
    public class MoreAppsButtonEffect : AgeGateButtonEffect
    {
        #region Private Constants
        private const string DEBUG_TAG = "NorneFen";
        #endregion

        #region Protected Methods
        protected override bool ArePreconditionsSatisfied()
        {
            return NetworkReachabilityDialog.EvaluateConnectivity();
        }

        protected override void OnAgeGateSuccess()
        {
            base.OnAgeGateSuccess();
            TriggerMoreApps();
        }
        #endregion

        #region Private Methods
        private static void TriggerMoreApps()
        {
            MoreAppsManager.Instance.OpenMoreApps();
        }
        #endregion
    }
}
