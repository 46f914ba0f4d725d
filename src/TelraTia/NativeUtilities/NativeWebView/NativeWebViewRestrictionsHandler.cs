/*
 * Shows a localized dialog when Safari is reported as restricted. After the first scene loads, the
 * runtime hook prewarms the singleton and registers its GameObject name through Utils.
 * SafariRestrictedMessage is private and takes one string, which matches the shape Unity uses for
 * messages sent by name to that object. It chooses a different text key on iOS 12 or later.
 * Confirming the dialog triggers the CLOSE flow action as an additive scene load.
 */
using System.Collections.Generic;
using TelraTia.BelnoTra.Views.Dialogs;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TelraTia.NativeUtilities.NativeWebView
{
    /// <summary>
    /// Class to handle the restricted UIWebview situation in iOS 11.3
    /// Restricted UIWebviews are externalized to the SafariServices View Controller on Safari's behalf
    /// To detect the restricted state, a hidden web view is attempted to be shown - and if it gets closed automatically, a UIWebview is restricted
    /// </summary>
    public class NativeWebViewRestrictionsHandler : SingletonComponent<NativeWebViewRestrictionsHandler>
    {
        private const string DEBUG_TAG = "NativeWebViewRestrictionsHandler";

        /// <summary>
        /// AfterSceneLoad makes Unity run this once, after the first scene has finished loading.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        private static void RegisterAfterFirstSceneLoad()
        {
            PrewarmInstance();

            Utils.RegisterSafariRestrictedHandlerObject(Instance.gameObject.name);
        }

        /// <summary>
        /// The value argument is not read, so the text depends only on the OS version. For example,
        /// 12.1 is at least 12f and picks the FW_12 key, while 11.4 keeps the default key.
        /// </summary>
        private void SafariRestrictedMessage(string value)
        {
            const string DEFAULT_LOCALIZATION_KEY_MESSAGE       = LocalizationKeys.SAFARI_RESTRICTED_POPUP_MESSAGE;
            const string LOCALIZATION_KEY_MESSAGE_FW_12_OVER    = LocalizationKeys.SAFARI_RESTRICTED_POPUP_MESSAGE_FW_12;

            string messageKey = DEFAULT_LOCALIZATION_KEY_MESSAGE;

            if (HardwareManager.Instance.iOSVersion() >= 12f)
            {
                messageKey = LOCALIZATION_KEY_MESSAGE_FW_12_OVER;
            }

            BuildDialogBox(LocalizationKeys.SAFARI_RESTRICTED_POPUP_BUTTON, messageKey);
        }

        private void BuildDialogBox(string confirmationButtonText, string message)
        {
            // The strings passed here come from LocalizationKeys, so they are keys rather than
            // display text, which matches IsLocalized being true.
            DialogBuilder messageDialogBuilder = new DialogBuilder
                                                 {
                                                     IsLocalized = true,
                                                     ConfirmButtonText = confirmationButtonText,
                                                     MessageText = message,
                                                 };

            // The handler is subscribed before ShowDialog, so it is already in place when the
            // dialog can be confirmed.
            messageDialogBuilder.Confirmed += () => TriggerFlowAction(FlowActions.CLOSE);
            messageDialogBuilder.ShowDialog();
        }

        private static void TriggerFlowAction(string action, Dictionary<string, object> parameters = null)
        {
            // Parameters are passed on unchanged, null by default. Additive mode loads the target
            // scene on top of the current ones.
            FlowManager.Instance.TriggerAction(action, parameters, mode: LoadSceneMode.Additive);
        }

        private static class FlowActions
        {
            public const string CLOSE = "CLOSE";
        }

        private static class LocalizationKeys
        {
            public const string SAFARI_RESTRICTED_POPUP_BUTTON      = "CONFIRM_BUTTON_MSG";
            public const string SAFARI_RESTRICTED_POPUP_MESSAGE     = "SETTINGS_SAFARI_RESTRICTED";
            public const string SAFARI_RESTRICTED_POPUP_MESSAGE_FW_12 = "SETTINGS_SAFARI_RESTRICTED_FW_12";
        }
    }
}
