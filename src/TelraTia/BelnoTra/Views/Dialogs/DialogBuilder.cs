 /*
  * Collects dialog settings, button labels, extra content and event subscribers, then on
  * ShowDialog packs them into a dictionary keyed by DialogPromptView.FlowParameterKeys.
  * FlowManager then runs the flow action with an additive scene load. The callbacks handed to the
  * dialog are the builder's own private handlers, which read the event fields only when invoked,
  * so subscribers added after ShowDialog still run. Entries in FlowParameters are copied last and
  * replace any built-in key of the same name. The button dictionary and content list go into the
  * parameters by reference, not as copies.
  */
 using System;
 using System.Collections.Generic;
 using TelraTia.BelnoTra.Styles;
 using UnityEngine;
 using UnityEngine.SceneManagement;
 
 namespace TelraTia.BelnoTra.Views.Dialogs
 {
     /// <summary>
     /// Not a component: create it with new, set properties, then call ShowDialog; each call
     /// rebuilds the parameter dictionary from the builder's state at that moment.
     /// </summary>
     public class DialogBuilder
     {
         private const string DEBUG_TAG = "BelnoTra";
 
         [SerializeField] private bool m_IsBackgroundButtonEnabled = true;
         [SerializeField] private bool m_IsOverlayEnabled = true;
         [SerializeField] private bool m_IsLocalized = false;
 
         // Responsible for starting the dialog prompt flow ...
         [SerializeField] private string m_FlowAction = "GO_TO_DIALOG_PROMPT";
 
         [SerializeField] private BUIStyleResource m_Style;
 
         [SerializeField] private string m_CancelButtonText;
         [SerializeField] private string m_ConfirmButtonText;
         [SerializeField] private string m_MessageText;
         [SerializeField] private string m_ScrollMessageText;
         [SerializeField] private string m_TitleText;
         /// <summary>
         /// A value of -1 means no override; the view uses it only when it is greater than -1 and
         /// otherwise caps phone text at DialogPromptView.PHONE_TEXT_SIZE.
         /// </summary>
         [SerializeField] private int m_TextSizeOverride = -1;
         /// <summary>
         /// When true, the view registers a reachability callback that rewrites its message and
         /// confirm button whenever connectivity changes.
         /// </summary>
         private bool m_IsInternetEnabled = false;
 
 
         private event Action m_Cancelled;
         private event Action m_Closed;
         private event Action m_Confirmed;
         /// <summary>
         /// Keyed by button label, so each label maps to exactly one action.
         /// </summary>
         private Dictionary<string, Action> m_DynamicButtons = new Dictionary<string, Action>();
         /// <summary>
         /// Caller-supplied extras merged into the outgoing parameters, taking precedence over the
         /// values the builder sets.
         /// </summary>
         private Dictionary<string, object> m_FlowParameters = new Dictionary<string, object>();
         private IList<RectTransform> m_DynamicContent = new List<RectTransform>();
         private bool m_IsCloseButtonActive = true;
 
         /// <summary>
         /// Returns the live dictionary so callers can add entries before ShowDialog.
         /// </summary>
         public Dictionary<string, object> FlowParameters
         {
             get { return m_FlowParameters; }
         }
 
         public BUIStyleResource Style
         {
             get
             {
                 return m_Style;
             }
             set
             {
                 m_Style = value;
             }
         }
 
         public bool IsBackgroundButtonEnabled
         {
             get
             {
                 return m_IsBackgroundButtonEnabled;
             }
             set
             {
                 m_IsBackgroundButtonEnabled = value;
             }
         }
 
         public bool IsOverlayEnabled
         {
             get
             {
                 return m_IsOverlayEnabled;
             }
             set
             {
                 m_IsOverlayEnabled = value;
             }
         }
 
         public bool IsLocalized
         {
             get
             {
                 return m_IsLocalized;
             }
             set
             {
                 m_IsLocalized = value;
             }
         }
 
         public string CancelButtonText
         {
             get
             {
                 return m_CancelButtonText;
             }
             set
             {
                 m_CancelButtonText = value;
             }
         }
 
         public string ConfirmButtonText
         {
             get
             {
                 return m_ConfirmButtonText;
             }
             set
             {
                 m_ConfirmButtonText = value;
             }
         }
 
         public string FlowAction
         {
             get
             {
                 return m_FlowAction;
             }
             set
             {
                 m_FlowAction = value;
             }
         }
 
         public string MessageText
         {
             get
             {
                 return m_MessageText;
             }
             set
             {
                 m_MessageText = value;
             }
         }
 
         public string ScrollMessageText
         {
             get
             {
                 return m_ScrollMessageText;
             }
             set
             {
                 m_ScrollMessageText = value;
             }
         }
 
         public string TitleText
         {
             get
             {
                 return m_TitleText;
             }
             set
             {
                 m_TitleText = value;
             }
         }
 
         public int TextSizeOverride
         {
             get
             {
                 return m_TextSizeOverride;
             }
             set
             {
                 m_TextSizeOverride = value;
             }
         }
 
         /// <summary>
         /// Subscribing here is enough to enable the cancel button, since CreateFlowParameters
         /// counts any subscriber even when the button text is empty.
         /// </summary>
         public event Action Cancelled
         {
             add
             {
                 m_Cancelled += value;
             }
             remove
             {
                 m_Cancelled -= value;
             }
         }
 
         public event Action Closed
         {
             add
             {
                 m_Closed += value;
             }
             remove
             {
                 m_Closed -= value;
             }
         }
 
         /// <summary>
         /// As with Cancelled, a subscriber alone enables the confirm button.
         /// </summary>
         public event Action Confirmed
         {
             add
             {
                 m_Confirmed += value;
             }
             remove
             {
                 m_Confirmed -= value;
             }
         }
 
         public bool IsCloseButtonActive
         {
             get
             {
                 return m_IsCloseButtonActive;
             }
             set
             {
                 m_IsCloseButtonActive = value;
             }
         }
 
         public bool IsInternetEnabled
         {
             get
             {
                 return m_IsInternetEnabled;
             }
             set
             {
                 m_IsInternetEnabled = value;
             }
         }
 
         /// <summary>
         /// Ignores empty text or a null action, and keeps the first action for a repeated label,
         /// so a later call with the same text is dropped without error.
         /// </summary>
         public void AddButton(string text, Action action)
         {
             if (!String.IsNullOrEmpty(text) && action != null)
             {
                 if (!m_DynamicButtons.ContainsKey(text))
                 {
                     m_DynamicButtons.Add(text, action);
                 }
             }
         }
 
         /// <summary>
         /// Null is skipped but duplicates are kept, so the same RectTransform added twice appears
         /// twice in the list.
         /// </summary>
         public void AddContent(RectTransform content)
         {
             if (content != null)
             {
                 m_DynamicContent.Add(content);
             }
         }
 
         /// <summary>
         /// Does nothing, with no error, when FlowManager has no instance or FlowAction is null or
         /// empty.
         /// </summary>
         public void ShowDialog()
         {
             Dictionary<string, object> parameters = CreateFlowParameters();
 
             TriggerFlowAction(m_FlowAction, parameters);
         }
 
         /// <summary>
         /// The null check covers events with no subscribers, whose backing delegate is null.
         /// </summary>
         private static void SafeInvoke(Action action)
         {
             if (action != null)
             {
                 action();
             }
         }
 
         /// <summary>
         /// Additive mode loads the dialog's scene alongside the scenes already open rather than
         /// replacing them.
         /// </summary>
         private static void TriggerFlowAction(string action, Dictionary<string, object> parameters = null)
         {
             if (!FlowManager.IsInstanceNull && !String.IsNullOrEmpty(action))
             {
                 FlowManager.Instance.TriggerAction(action, parameters, null, LoadSceneMode.Additive);
             }
         }
 
         /// <summary>
         /// Button enable flags are fixed from the state at call time: for example, no Confirmed
         /// subscribers and an empty ConfirmButtonText give IS_CONFIRM_BUTTON_ENABLED false, and
         /// the view then hides the confirm button.
         /// </summary>
         private Dictionary<string, object> CreateFlowParameters()
         {
             // Delegates bound to this builder instance, so the view calls back into it and the
             // current event fields are read at invoke time.
             Action cancelledAction = OnDialogCancelled;
             Action closedAction = OnDialogClosed;
             Action confirmedAction = OnDialogConfirmed;
 
             bool isConfirmButtonEnabled = (m_Confirmed != null) || !String.IsNullOrEmpty(m_ConfirmButtonText);
             bool isCancelButtonEnabled = (m_Cancelled != null) || !String.IsNullOrEmpty(m_CancelButtonText);
 
             Dictionary<string, object> parameters = new Dictionary<string, object>()
                                                     {
                                                         { "STYLE", m_Style },
                                                         { DialogPromptView.FlowParameterKeys.DYNAMIC_BUTTONS, m_DynamicButtons },
                                                         { DialogPromptView.FlowParameterKeys.DYNAMIC_CONTENT, m_DynamicContent },
                                                         { DialogPromptView.FlowParameterKeys.IS_BACKGROUND_BUTTON_ENABLED, m_IsBackgroundButtonEnabled },
                                                         { DialogPromptView.FlowParameterKeys.IS_OVERLAY_ENABLED, m_IsOverlayEnabled },
                                                         { DialogPromptView.FlowParameterKeys.IS_LOCALIZED, m_IsLocalized },
                                                         { DialogPromptView.FlowParameterKeys.IS_CLOSE_BUTTON_ACTIVE, m_IsCloseButtonActive },
                                                         { DialogPromptView.FlowParameterKeys.IS_INTERNET_ENABLED, m_IsInternetEnabled },
                                                         { DialogPromptView.FlowParameterKeys.IS_CONFIRM_BUTTON_ENABLED, isConfirmButtonEnabled },
                                                         { DialogPromptView.FlowParameterKeys.IS_CANCEL_BUTTON_ENABLED, isCancelButtonEnabled },
                                                         { DialogPromptView.FlowParameterKeys.Actions.CANCELLED, cancelledAction },
                                                         { DialogPromptView.FlowParameterKeys.Actions.CLOSED, closedAction },
                                                         { DialogPromptView.FlowParameterKeys.Actions.CONFIRMED, confirmedAction },
                                                         { DialogPromptView.FlowParameterKeys.Text.CANCEL_BUTTON, m_CancelButtonText },
                                                         { DialogPromptView.FlowParameterKeys.Text.CONFIRM_BUTTON, m_ConfirmButtonText },
                                                         { DialogPromptView.FlowParameterKeys.Text.MESSAGE, m_MessageText },
                                                         { DialogPromptView.FlowParameterKeys.Text.SCROLLABLE_MESSAGE, m_ScrollMessageText },
                                                         { DialogPromptView.FlowParameterKeys.Text.TITLE, m_TitleText },
                                                         { DialogPromptView.FlowParameterKeys.Text.TEXT_SIZE_OVERRIDE, m_TextSizeOverride },
                                                     };
 
             // Indexer assignment rather than Add, so a key already present, such as the message
             // text key, is overwritten instead of throwing.
             foreach (KeyValuePair<string, object> kvp in m_FlowParameters)
             {
                 parameters[kvp.Key] = kvp.Value;
             }
             return parameters;
         }
 
         private void OnDialogCancelled()
         {
             SafeInvoke(m_Cancelled);
         }
 
         private void OnDialogClosed()
         {
             SafeInvoke(m_Closed);
         }
 
         private void OnDialogConfirmed()
         {
             SafeInvoke(m_Confirmed);
         }
 
         private static class FlowActionKeys
         {
             public const string CLOSE = "CLOSE";
         }
     }
 }
