 /*
  * Displays a dialog from the parameters DialogBuilder sends. On load it stores the cancel, close
  * and confirm callbacks, shows or hides the yes, no, close and cloned dynamic buttons, and fills
  * the title, message, scrollable message, extra content and overlay. When IS_INTERNET_ENABLED is
  * true it registers a reachability callback on load and removes it on close; that callback
  * prefixes the message with an offline notice and blocks the confirm button while offline. The
  * view closes itself if it regains focus while FlowManager reports a last active view other than
  * the one it was opened from.
  */
 using System;
 using System.Collections.Generic;
 using TelraTia.BelnoTra.Styles;
 using UnityEngine;
 using UnityEngine.SceneManagement;
 using Object = System.Object;
 
 namespace TelraTia.BelnoTra.Views.Dialogs
 {
     public class DialogPromptView : BUIView
     {
         #region Private Fields
 
         private const string DEBUG_TAG = "BelnoTra";
         private const string NO_INTERNET_POPUP_MSG_KEY = "NO_INTERNET_POPUP_MSG";
         /// <summary>
         /// Kept in a field so OnViewClosed unregisters the same delegate instance that
         /// OnViewLoaded registered.
         /// </summary>
         private RenmeRio.OnReacheabiltyChanged m_InternetReachabilityCallback;
 
         /// <summary>
         /// Upper limit for auto-sized text on devices that are not tablets, used when no text size
         /// override above -1 is given.
         /// </summary>
         public const int PHONE_TEXT_SIZE = 50;
         public const int TABLET_TEXT_SIZE = 32;
         #endregion
 
         #region Public Fields
 
         [Header("BelnoTra Dialog View")]
         [Tooltip("The background/overlay button.")]
         [SerializeField] private BUIButton m_BackgroundButton;
 
         [Tooltip("The \"no\" button.")]
         [SerializeField] private BUIButton m_CancelButton;
 
         [Tooltip("The button used to close the view.")]
         [SerializeField] private BUIButton m_CloseButton;
 
         [Tooltip("The \"yes\" button.")]
         [SerializeField] private BUIButton m_ConfirmButton;
 
         [Tooltip("The message underneath the title.")]
         [SerializeField] private BUIText m_Message;
 
         [Tooltip("The scrollable message underneath the title.")]
         [SerializeField] private BUITextContent m_ScrollableMessage;
 
         [Tooltip("The title at the top of the dialog.")]
         [SerializeField] private BUIText m_Title;
 
         [Tooltip("The RectTransform containing optional buttons.")]
         [SerializeField] private RectTransform m_ButtonsContainer;
 
         [Tooltip("The RectTransform which contains the message text.")]
         [SerializeField] private RectTransform m_MessageContainer;
 
         [Tooltip("The RectTransform which contains the scrollable message text.")]
         [SerializeField] private RectTransform m_ScrollableMessageContainer;
 
         [Tooltip("The RectTransform which contains the title text.")]
         [SerializeField] private RectTransform m_TitleContainer;
 
         [Tooltip("The RectTransform which contains the overlay.")]
         [SerializeField] private GameObject m_Overlay;
 
         #endregion
 
 
         /// <summary>
         /// Filled from flow parameters in InitializeActions and fired by the cancel button, the
         /// confirm button and the view-closed path.
         /// </summary>
         private event Action m_Cancelled;
         private event Action m_Closed;
         private event Action m_Confirmed;
 
         #region Unity Methods
 
         /// <summary>
         /// Clears the cancel, confirm, message and title text before any parameters arrive; the
         /// scrollable message is set later in InitializeContent.
         /// </summary>
         protected override void Awake()
         {
             base.Awake();
 
             ClearAllText();
         }
 
         /// <summary>
         /// Fires Closed after the base close logic, then unregisters using the same
         /// IS_INTERNET_ENABLED check that decided registration, so the register and unregister
         /// calls stay paired.
         /// </summary>
         protected override void OnViewClosed()
         {
             base.OnViewClosed();
 
             if (m_Closed != null)
             {
                 m_Closed();
             }
 
             if (this.GetParameterValue<Boolean>(FlowParameterKeys.IS_INTERNET_ENABLED))
             {
                 RenmeRio.Instance.UnRegisterCallback(m_InternetReachabilityCallback);
             }
         }
 
         #endregion
 
         #region Flow Methods
 
         /// <summary>
         /// Actions are read before buttons are wired so the button handlers have callbacks to
         /// invoke; the localization flag is read once and passed to both setup steps.
         /// </summary>
         public override void OnViewLoaded(Dictionary<string, object> parameters)
         {
             base.OnViewLoaded(parameters);
             
             Boolean isLocalized = IsLocalized(parameters);
 
             InitializeActions(parameters);
             InitializeButtons(parameters, isLocalized);
             InitializeContent(parameters, isLocalized);
 
             if (this.GetParameterValue<Boolean>(FlowParameterKeys.IS_INTERNET_ENABLED))
             {
                 m_InternetReachabilityCallback = OnInternetStatusChanged;
                 RenmeRio.Instance.RegisterCallback(m_InternetReachabilityCallback);
             }
 
         }
 
         /// <summary>
         /// When FlowManager's last active view key no longer matches FromViewKey, the dialog
         /// closes itself instead of staying open over a different view.
         /// </summary>
         protected override void OnFocusGain()
         {
             base.OnFocusGain();
 
             if (FlowManager.Instance.LastActiveViewKey != FromViewKey)
             {
                 CloseView();
             }
         }
 
         #endregion
 
         #region Private Methods
 
         /// <summary>
         /// Sets the same style on every non-null entry; a null list does nothing.
         /// </summary>
         private static void ApplyStyle(BUIStyleResource style, IList<IBUIStylable> stylables)
         {
             if (stylables != null)
             {
                 for (Int32 i = 0; i < stylables.Count; i++)
                 {
                     IBUIStylable stylable = stylables[i];
                     if (stylable != null)
                     {
                         stylable.Style = style;
                     }
                 }
             }
         }
 
 
         /// <summary>
         /// Triggers the CLOSE flow action, doing nothing when FlowManager has no instance.
         /// </summary>
         private static void CloseView()
         {
             if (!FlowManager.IsInstanceNull)
             {
                 FlowManager.Instance.TriggerAction(FlowActions.CLOSE, null, null, LoadSceneMode.Additive);
             }
         }
 
         /// <summary>
         /// Returns an empty string when the key is missing or the value is not a string. Each
         /// two-character sequence of a backslash followed by n becomes a real newline, so text
         /// stored with that escape renders on two lines.
         /// </summary>
         private static String GetFlowParameterText(IDictionary<String, Object> parameters, String key)
         {
             String text = String.Empty;
             if (parameters != null && parameters.ContainsKey(key))
             {
                 String raw = parameters[key] as String;
                 if (raw != null)
                 {
                     text = raw.Replace("\\n", "\n");
                 }
             }
             return text;
         }
 
         /// <summary>
         /// Only a boxed Boolean counts; a missing key, a null, or a value of another type such as
         /// the string true gives false.
         /// </summary>
         private static Boolean IsLocalized(IDictionary<String, Object> parameters)
         {
             Boolean isLocalized = false;
             if (parameters != null && parameters.ContainsKey(FlowParameterKeys.IS_LOCALIZED))
             {
                 Object value = parameters[FlowParameterKeys.IS_LOCALIZED];
                 if (value is Boolean)
                 {
                     isLocalized = (Boolean) value;
                 }
             }
             return isLocalized;
         }
 
         private static void SetButtonActive(BUIButton button, Boolean isActive)
         {
             if (button != null)
             {
                 button.gameObject.SetActive(isActive);
             }
         }
 
         /// <summary>
         /// When isLocalizationKey is true, the value is stored as the text component's
         /// localization key instead of as displayed text.
         /// </summary>
         private static void SetText(BUIButton button, String value, Boolean isLocalizationKey = false)
         {
             if (button != null)
             {
                 SetText(button.Text, value, isLocalizationKey);
             }
         }
 
         private static void SetText(BUIText text, String value, Boolean isLocalizationKey = false)
         {
             // A null value leaves the component unchanged, while an empty string clears it.
             if (text != null && value != null)
             {
                 if (isLocalizationKey)
                 {
                     text.LocalizationKey = value;
                 }
                 else
                 {
                     text.Value = value;
                 }
             }
         }
 
         private void ClearAllText()
         {
             SetText(m_CancelButton, String.Empty);
             SetText(m_ConfirmButton, String.Empty);
             SetText(m_Message, String.Empty);
             SetText(m_Title, String.Empty);
         }
 
         /// <summary>
         /// Clones the confirm button so a dynamic button shares its look and parent;
         /// worldPositionStays false keeps the clone's local layout values under that parent.
         /// Returns null without cloning when the text is empty or the action is null, and callers
         /// here do not use the returned button.
         /// </summary>
         private BUIButton CreateButton(String text, Action action, Boolean isLocalized = false)
         {
             BUIButton button = null;
             if (!String.IsNullOrEmpty(text) && action != null)
             {
                 button = Instantiate<BUIButton>(m_ConfirmButton);
                 button.name = String.Format("{0}Button", text);
                 button.transform.SetParent(m_ConfirmButton.transform.parent, false);
 
                 // The lambda ignores the released button and runs the action captured from the
                 // dynamic buttons dictionary.
                 button.Released += (x =>
                                       {
                                           action();
                                       });
 
                 SetText(button, text, isLocalized);
             }
             return button;
         }
 
         /// <summary>
         /// A value that is not an Action contributes nothing, because the as cast yields null.
         /// </summary>
         private void InitializeActions(IDictionary<String, Object> parameters)
         {
             if (parameters != null)
             {
                 if (parameters.ContainsKey(FlowParameterKeys.Actions.CANCELLED))
                 {
                     m_Cancelled += (parameters[FlowParameterKeys.Actions.CANCELLED] as Action);
                 }
 
                 if (parameters.ContainsKey(FlowParameterKeys.Actions.CLOSED))
                 {
                     m_Closed += (parameters[FlowParameterKeys.Actions.CLOSED] as Action);
                 }
 
                 if (parameters.ContainsKey(FlowParameterKeys.Actions.CONFIRMED))
                 {
                     m_Confirmed = (parameters[FlowParameterKeys.Actions.CONFIRMED] as Action);
                 }
             }
         }
 
         private void InitializeButtons(IDictionary<String, Object> parameters, Boolean isLocalized)
         {
             if (m_BackgroundButton != null)
             {
                 m_BackgroundButton.enabled = this.GetParameterValue<Boolean>(FlowParameterKeys.IS_BACKGROUND_BUTTON_ENABLED);
             }
 
             String noButton = GetFlowParameterText(parameters, FlowParameterKeys.Text.CANCEL_BUTTON);
             Boolean isNoButtonEnabled = this.GetParameterValue<Boolean>(FlowParameterKeys.IS_CANCEL_BUTTON_ENABLED);
 
             String yesButton = GetFlowParameterText(parameters, FlowParameterKeys.Text.CONFIRM_BUTTON);
             Boolean isYesButtonEnabled = this.GetParameterValue<Boolean>(FlowParameterKeys.IS_CONFIRM_BUTTON_ENABLED);
 
             IDictionary<String, Action> dynamicButtons = this.GetParameterValue<IDictionary<String, Action>>(FlowParameterKeys.DYNAMIC_BUTTONS);
             // A dictionary that is present but empty counts as having no dynamic buttons.
             Boolean hasDynamicButtons = (dynamicButtons != null && dynamicButtons.Count > 0);
 
             // Determine whether or not to show the button container.
             Boolean showButtonContainer = false;
             showButtonContainer |= isNoButtonEnabled;
             showButtonContainer |= isYesButtonEnabled;
             showButtonContainer |= hasDynamicButtons;
             // The container stays active if any one of the yes, no or dynamic buttons is wanted;
             // for example, with only dynamic buttons it still shows, while the yes and no buttons
             // are hidden individually below.
             if (showButtonContainer)
             {
                 // Example: an override of -1 caps phone text at 50 and an override of 28 caps it
                 // at 28; tablets keep their existing maximum.
                 Int32 textSizeOverride = this.GetParameterValue<Int32>(FlowParameterKeys.Text.TEXT_SIZE_OVERRIDE);
 
                 if (dynamicButtons != null)
                 {
                     foreach (KeyValuePair<String, Action> kvp in dynamicButtons)
                     {
                         // Clones are made from the confirm button before its own text and
                         // Released handler are set below.
                         CreateButton(kvp.Key, kvp.Value, isLocalized);
                     }
                 }
 
                 // Setup the "NO" button.
                 if (isNoButtonEnabled)
                 {
                     // An enabled no button with empty text stays visible, showing the empty text
                     // left by Awake.
                     if (!String.IsNullOrEmpty(noButton))
                     {
                         SetText(m_CancelButton, noButton, isLocalized);
 
                         if (!HardwareManager.Instance.IsTablet())
                         {
                             m_CancelButton.Text.resizeTextMaxSize = textSizeOverride > -1 ? textSizeOverride : PHONE_TEXT_SIZE;
                         }
                     }
 
                     if (m_CancelButton != null)
                     {
                         // Removing the handler before adding it keeps exactly one subscription if
                         // the view is loaded more than once.
                         m_CancelButton.Released -= OnCancelButtonReleased;
                         m_CancelButton.Released += OnCancelButtonReleased;
                     }
                 }
                 else
                 {
                     SetButtonActive(m_CancelButton, false);
                 }
 
 
                 // Setup the "YES" button.
                 if (isYesButtonEnabled)
                 {
                     if (!String.IsNullOrEmpty(yesButton))
                     {
                         SetText(m_ConfirmButton, yesButton, isLocalized);
 
                         if (!HardwareManager.Instance.IsTablet())
                         {
                             m_ConfirmButton.Text.resizeTextMaxSize = textSizeOverride > -1 ? textSizeOverride : PHONE_TEXT_SIZE;
                         }
 
                     }
 
                     if (m_ConfirmButton != null)
                     {
                         m_ConfirmButton.Released -= OnConfirmButtonReleased;
                         m_ConfirmButton.Released += OnConfirmButtonReleased;
                     }
                 }
                 else
                 {
                     SetButtonActive(m_ConfirmButton, false);
                 }
             }
             // No yes, no, nor dynamic buttons, turn off the container.
             else if (m_ButtonsContainer != null)
             {
                 m_ButtonsContainer.gameObject.SetActive(false);
             }
 
             // Close button.
             if (m_CloseButton != null)
             {
                 // Visibility follows IS_CLOSE_BUTTON_ACTIVE, and the handler is attached whether
                 // or not the button is shown.
                 Boolean isClosebuttonActive = this.GetParameterValue<Boolean>(FlowParameterKeys.IS_CLOSE_BUTTON_ACTIVE);
                 SetButtonActive(m_CloseButton, isClosebuttonActive);
 
                 m_CloseButton.Released -= this.OnCloseButtonReleased;
                 m_CloseButton.Released += this.OnCloseButtonReleased;
             }
         }
 
         /// <summary>
         /// Each text block and its container are shown only when its parameter is non-empty; the
         /// title and message also get the phone text size cap used for the buttons.
         /// </summary>
         private void InitializeContent(IDictionary<String, Object> parameters, Boolean isLocalized)
         {
             String message = GetFlowParameterText(parameters, FlowParameterKeys.Text.MESSAGE);
             Int32 textSizeOverride = this.GetParameterValue<Int32>(FlowParameterKeys.Text.TEXT_SIZE_OVERRIDE);
             
             // Set the message text.
             if (!String.IsNullOrEmpty(message))
             {
                 if (m_MessageContainer != null)
                 {
                     m_MessageContainer.gameObject.SetActive(true);
                 }
 
                 SetText(m_Message, message, isLocalized);
                 if (!HardwareManager.Instance.IsTablet())
                 {
                     m_Message.resizeTextMaxSize = textSizeOverride > -1 ? textSizeOverride : PHONE_TEXT_SIZE;
                 }
             }
             else
             {
                 if (m_MessageContainer != null)
                 {
                     m_MessageContainer.gameObject.SetActive(false);
                 }
 
                 SetText(m_Message, String.Empty);
             }
 
             // Set the scrollable message text.
             String scrollableMessage = GetFlowParameterText(parameters, FlowParameterKeys.Text.SCROLLABLE_MESSAGE);
             if (!String.IsNullOrEmpty(scrollableMessage))
             {
                 if (m_ScrollableMessageContainer != null)
                 {
                     m_ScrollableMessageContainer.gameObject.SetActive(true);
                 }
 
                 if (m_ScrollableMessage != null)
                 {
                     m_ScrollableMessage.Value = scrollableMessage;
                 }
             }
             else
             {
                 if (m_ScrollableMessageContainer != null)
                 {
                     m_ScrollableMessageContainer.gameObject.SetActive(false);
                 }
 
                 if (m_ScrollableMessage != null)
                 {
                     m_ScrollableMessage.Value = String.Empty;
                 }
             }
 
             // Set the title text.
             String title = GetFlowParameterText(parameters, FlowParameterKeys.Text.TITLE);
 
             // An empty title hides its container, but a non-empty title does not reactivate it;
             // the container keeps whatever active state it already has.
             if (!String.IsNullOrEmpty(title))
             {
                 SetText(m_Title, title, isLocalized);
                 if (!HardwareManager.Instance.IsTablet())
                 {
                     m_Title.resizeTextMaxSize = textSizeOverride > -1 ? textSizeOverride : PHONE_TEXT_SIZE;
                 }
                     
             }
             else if (m_TitleContainer != null)
             {
                 m_TitleContainer.gameObject.SetActive(false);
             }
 
 
             // Dynamic content.
             IList<RectTransform> dynamicContent = this.GetParameterValue<IList<RectTransform>>(FlowParameterKeys.DYNAMIC_CONTENT);
             if (dynamicContent != null)
             {
                 for (Int32 i = 0; i < dynamicContent.Count; i++)
                 {
                     RectTransform rt = dynamicContent[i];
 
                     // Items are skipped when there is no message container. When the message was
                     // empty, that container was deactivated above, so items placed under it are
                     // hidden along with it.
                     if (rt != null && m_MessageContainer != null)
                     {
                         rt.SetParent(m_MessageContainer, false);
                         IBUIStylable[] stylables = rt.GetComponentsInChildren<IBUIStylable>();
 
                         // Styles every IBUIStylable found on the item and its children with this
                         // view's m_Style.
                         ApplyStyle(m_Style, stylables);
                     }
                 }
             }
 
             if (m_Overlay != null)
             {
                 m_Overlay.SetActive(this.GetParameterValue<Boolean>(FlowParameterKeys.IS_OVERLAY_ENABLED));
             }
         }
 
         private void OnCancelButtonReleased(IBUIButton button)
         {
             if (m_Cancelled != null)
             {
                 m_Cancelled();
             }
         }
 
         /// <summary>
         /// Closes through the flow system with the same CLOSE action as CloseView.
         /// </summary>
         private void OnCloseButtonReleased(IBUIButton button)
         {
             FlowManager.Instance.TriggerAction(FlowActions.CLOSE, null, null, LoadSceneMode.Additive);
         }
 
         private void OnConfirmButtonReleased(IBUIButton button)
         {
             if (m_Confirmed != null)
             {
                 m_Confirmed();
             }
         }
 
         /// <summary>
         /// Rebuilds the message from the raw parameter on every call, so repeated changes never
         /// stack notices. Because SetText is called here without the localization flag, a
         /// localized message key is resolved to its string first. Example: offline with message
         /// Hello shows the localized no-internet text, a blank line, then Hello; back online it
         /// shows Hello alone.
         /// </summary>
         private void OnInternetStatusChanged(Boolean isInternetReachable)
         {
             // MESSAGE
             string message = GetFlowParameterText(m_Parameters, FlowParameterKeys.Text.MESSAGE);
             if (String.IsNullOrEmpty(message))
             {
                 message = String.Empty;
             }
             else
             {
                 if (IsLocalized(m_Parameters))
                 {
                     message = LocalizationManager.Instance.GetLocalizedString(message);
                 }
             }
 
             if (!isInternetReachable)
             {
                 message = LocalizationManager.Instance.GetLocalizedString(NO_INTERNET_POPUP_MSG_KEY) + "\n\n" + message;
             }
 
             SetText(m_Message, message);
 
             // CONFIRM BUTTON
             string yesButton = GetFlowParameterText(m_Parameters, FlowParameterKeys.Text.CONFIRM_BUTTON);
             // Interactability changes only when the confirm button has non-empty text; a confirm
             // button enabled only by a subscriber keeps its current state.
             bool isYesButtonEnabled = m_ConfirmButton != null && !String.IsNullOrEmpty(yesButton);
             if(isYesButtonEnabled)
             {
                 m_ConfirmButton.Interactable = (isInternetReachable);
             }
           
 
             // CLOSE BUTTON
             if (m_CloseButton != null)
             {
                 // Only when the close button is shown, its image is scaled to 1.25 while offline
                 // and back to 1 once online.
                 bool isClosebuttonActive = this.GetParameterValue<Boolean>(FlowParameterKeys.IS_CLOSE_BUTTON_ACTIVE);
                 RectTransform crossRectTransform = m_CloseButton.image.GetComponent<RectTransform>();
                 if (isClosebuttonActive && crossRectTransform != null)
                 {
                     if (isInternetReachable)
                     {
                         m_CloseButton.image.GetComponent<RectTransform>().localScale = Vector3.one;
                     }
                     else
                     {
                         m_CloseButton.image.GetComponent<RectTransform>().localScale = new Vector3(1.25f, 1.25f, 1);
                     }
                 }
             }
         }
         #endregion
 
         #region Inner Classes
 
         private static class FlowActions
         {
             public const String CLOSE = "CLOSE";
         }
 
         #endregion
 
 
         /// <summary>
         /// Key strings shared with DialogBuilder; both sides must use these constants for the view
         /// to find each value.
         /// </summary>
         public static class FlowParameterKeys
         {
             #region General
 
             public const String DYNAMIC_BUTTONS = "DYNAMIC_BUTTONS";
             public const String DYNAMIC_CONTENT = "DYNAMIC_CONTENT";
             public const String IS_BACKGROUND_BUTTON_ENABLED = "IS_BACKGROUND_BUTTON_ENABLED";
             public const String IS_OVERLAY_ENABLED = "IS_OVERLAY_ENABLED";
             public const String IS_LOCALIZED = "IS_LOCALIZED";
             public const String IS_CLOSE_BUTTON_ACTIVE = "IS_CLOSE_BUTTON_ACTIVE";
             public const String IS_INTERNET_ENABLED = "IS_INTERNET_ENABLED";
             public const String IS_CONFIRM_BUTTON_ENABLED = "IS_CONFIRM_BUTTON_ENABLED";
             public const String IS_CANCEL_BUTTON_ENABLED = "IS_CANCEL_BUTTON_ENABLED";
 
             #endregion
 
             public static class Actions
             {
                 public const String CANCELLED = "CANCELLED_ACTION";
                 public const String CLOSED = "CLOSED_ACTION";
                 public const String CONFIRMED = "CONFIRMED_ACTION";
             }
 
             public static class Text
             {
                 public const String CANCEL_BUTTON = "NO_BUTTON";
                 public const String CONFIRM_BUTTON = "YES_BUTTON";
                 public const String MESSAGE = "MESSAGE";
                 public const String TITLE = "TITLE";
                 public const String SCROLLABLE_MESSAGE = "SCROLLABLE_MESSAGE";
                 public const String TEXT_SIZE_OVERRIDE = "TEXT_SIZE_OVERRIDE";
             }
         }
     }
 }
