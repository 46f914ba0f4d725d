 /*
  * Checks internet reachability through RenmeRio, then either runs a callback at once or shows a
  * localized no-connection dialog built with DialogBuilder. The unreachable callback is not run
  * immediately: it is attached to the dialog's Closed event. The dialog's confirm button triggers
  * the CLOSE flow action.
  */
 using System;
 using System.Collections.Generic;
 using UnityEngine.SceneManagement;
 
 namespace TelraTia.BelnoTra.Views.Dialogs
 {
     public class NetworkReachabilityDialog
     {
         private const string DEBUG_TAG = "BelnoTra";
 
         #region Public Methods
 
         /// <summary>
         /// Returns the reachability read once at call time. When reachable, onNetworkReachable
         /// runs synchronously before returning; otherwise the dialog is shown and the method
         /// returns false without waiting for it.
         /// </summary>
         public static Boolean EvaluateConnectivity(Action onNetworkReachable = null, Action onNetworkUnreachable = null)
         {
             Boolean isNetworkReachable = IsNetworkReachable();
 
             if (isNetworkReachable)
             {
                 if (onNetworkReachable != null)
                 {
                     onNetworkReachable();
                 }
             }
             else
             {
                 ShowNetworkUnreachable(onNetworkUnreachable);
             }
 
             return isNetworkReachable;
         }
 
         #endregion
 
         #region Private Methods
 
         private static Boolean IsNetworkReachable()
         {
             Boolean isReachable = true;
 
             isReachable = (RenmeRio.Instance.IsInternetReachable);
 
             return isReachable;
         }
 
         /// <summary>
         /// With no cancel text and no Cancelled subscriber the cancel button is disabled, while
         /// confirm shows because it has both text and a subscriber. IsInternetEnabled stays false,
         /// so the dialog does not update when connectivity returns. A null onClosed adds no
         /// handler.
         /// </summary>
         private static void ShowNetworkUnreachable(Action onClosed = null)
         {
             DialogBuilder dialogBuilder = new DialogBuilder();
 
             // Setup the prompt's flow parameters
             dialogBuilder.IsLocalized = true;
             dialogBuilder.ConfirmButtonText = LocalizationKeys.DIALOG_CONFIRM_BUTTON;
             dialogBuilder.MessageText = LocalizationKeys.NETWORK_UNREACHABLE_DIALOG_MESSAGE;
             dialogBuilder.TitleText = LocalizationKeys.NETWORK_UNREACHABLE_DIALOG_TITLE;
             dialogBuilder.Confirmed += TriggerCloseFlowAction;
             dialogBuilder.Closed += onClosed;
 
             // Show the prompt.
             dialogBuilder.ShowDialog();
         }
 
         private static void TriggerCloseFlowAction()
         {
             TriggerFlowAction(FlowActions.CLOSE);
         }
 
         private static void TriggerFlowAction(String action, Dictionary<string, object> parameters = null)
         {
             FlowManager.Instance.TriggerAction(action, parameters, null, LoadSceneMode.Additive);
         }
 
         #endregion
 
         #region Private Classes
 
         private static class FlowActions
         {
             public const String CLOSE = "CLOSE";
         }
 
         private static class LocalizationKeys
         {
             public const String DIALOG_CONFIRM_BUTTON = "CONFIRM_BUTTON_MSG";
             public const String NETWORK_UNREACHABLE_DIALOG_MESSAGE = "NO_INTERNET2_POPUP_MSG_2";
             public const String NETWORK_UNREACHABLE_DIALOG_TITLE = "NO_INTERNET2_POPUP_MSG";
         }
 
         #endregion
     }
 }
