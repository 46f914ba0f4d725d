using TelraTia.BelnoTra.Views.Dialogs;

namespace TelraTia.Settings.ButtonEffects
{
    /// <summary>
    /// A button effect that overrides standard Age Gate logic
    /// to launch an in-app store page for the user to provide a rating
    /// for the application.
    /// Intended to be used with a BUIButton.
    /// </summary>
    public class RateThisAppButtonEffect : AgeGateButtonEffect
    {
        #region Private Constants
        private const string DEBUG_TAG = "Settings";
        #endregion

        #region Protected Methods
        protected override bool ArePreconditionsSatisfied()
        {
            return NetworkReachabilityDialog.EvaluateConnectivity();
        }

        protected override void OnAgeGateSuccess()
        {
            base.OnAgeGateSuccess();
            TriggerRateThisApp();
        }
        #endregion

        #region Private Methods
        private static void TriggerRateThisApp()
        {
            RateThisAppManager.Instance.HandleRateItPressed();
        }
        #endregion
    }
}
