/*
 * Asks the user to confirm a settings reset through a dialog whose texts come from the
 * LocalizationKeys constants. Cancelling only triggers the CLOSE flow action. Confirming triggers
 * CLOSE and then the inherited InvokeActions, which is handed the actions passed to the
 * constructor.
 */
using System;
using TelraTia.BelnoTra.Views.Dialogs;

namespace TelraTia.Settings.Configurations
{
    public class ResetHandler : SettingsFunctionHandler
    {
        ///<summary>Creates a new a new handler for handling settings reset function actions</summary>
        public ResetHandler(params Action[] actions) : base(actions)
        {
        }

        #region Action callbacks

        ///<summary>Pops up a dialog for confirming the reset action of settings</summary>
        public void ShowConfirmationPrompt()
        {
            DialogBuilder hDialogBuilder = new DialogBuilder();
            // The three texts set below are localization key constants, not literal wording.
            hDialogBuilder.IsLocalized = true;
            hDialogBuilder.CancelButtonText = LocalizationKeys.CANCEL_BUTTON_TEXT;
            hDialogBuilder.ConfirmButtonText = LocalizationKeys.CONFIRM_BUTTON_TEXT;
            hDialogBuilder.MessageText = LocalizationKeys.MESSAGE_TEXT;
            // Both outcomes close the flow. The close handler is subscribed to Confirmed before
            // InvokeActions, so on confirmation it is added first.
            hDialogBuilder.Cancelled += TriggerCloseFlowAction;
            hDialogBuilder.Confirmed += TriggerCloseFlowAction;
            hDialogBuilder.Confirmed += InvokeActions;
            hDialogBuilder.ShowDialog();
        }

        #endregion

        #region Flow Actions

        /// <summary>Attempts to trigger a close flow action</summary>
        private static void TriggerCloseFlowAction()
        {
            // This is static and uses no instance state, so one method serves both dialog events.
            TriggerFlowAction(FlowActions.CLOSE);
        }

        #endregion

        #region Flow action constants

        private static class FlowActions
        {
            /// <summary>
            /// This string is the identifier passed to the inherited TriggerFlowAction.
            /// </summary>
            public const string CLOSE = "CLOSE";
        }

        #endregion

        #region Localization Keys
        //-------------------------------------------------------------------------
        private static class LocalizationKeys
        {
            public const string CANCEL_BUTTON_TEXT = "CANCEL_BUTTON_MSG";
            public const string CONFIRM_BUTTON_TEXT = "CONFIRM_BUTTON_MSG";
            public const string MESSAGE_TEXT = "RESET_ALL_CONFIRM_MSG";
        }
        #endregion
    }
}
