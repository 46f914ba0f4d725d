/*
 * Adds a dialog fallback to the URL step of OpenUrlButtonEffect. Subclasses supply the dialog's
 * Title and Text. The overridden OpenUrl opens the URL normally when a web view is available and
 * otherwise shows that dialog. Either dialog button fires the CLOSE flow action.
 */
using TelraTia.BelnoTra;
using TelraTia.BelnoTra.Views.Dialogs;
using UnityEngine;

namespace TelraTia.Settings.ButtonEffects
{
    /// <summary>
    /// A button effect which provides the ability for a AltPopup fallback
    /// when a webview / browser cannot be utilized.
    /// </summary>
    public abstract class UrlAltPopupButtonEffect : OpenUrlButtonEffect
    {
        #region Protected Serialized Fields
        [Header("Alt PopUp")]
        [SerializeField]
        protected bool m_IsMessageTextScrollable = true;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the title for the
        /// AltPopup.
        /// </summary>
        /// <value>The title.</value>
        protected abstract string Title { get; }

        /// <summary>
        /// Gets the text to use
        /// for the body of the AltPopup.
        /// </summary>
        /// <value>The text.</value>
        protected abstract string Text { get; }
        #endregion    

        #region Protected Methods
        /// <summary>
        /// Defers to the connectivity check inherited from OpenUrlButtonEffect.
        /// </summary>
        protected override bool ArePreconditionsSatisfied()
        {
            return base.ArePreconditionsSatisfied();
        }

        /// <summary>
        /// Title and text are shown as given, not localized. When scrollable, the body goes only
        /// into the scroll area and the plain message is blanked; otherwise the reverse.
        /// </summary>
        protected void OpenAlternatePopup()
        {
            var builder = new DialogBuilder();

            builder.IsLocalized = false;
            builder.TitleText = Title;

            if (m_IsMessageTextScrollable)
            {
                builder.MessageText = string.Empty;
                builder.ScrollMessageText = Text;
            }
            else
            {
                builder.MessageText = Text;
                builder.ScrollMessageText = string.Empty;
            }

            // Both cancel and confirm trigger the CLOSE flow action, which loads additively
            // through the flow manager.
            builder.Cancelled += TriggerCloseFlowAction;
            builder.Confirmed += TriggerCloseFlowAction;

            builder.ShowDialog();
        }

        /// <summary>
        /// This runs only after the age gate has passed, so the fallback check follows both gating
        /// and connectivity.
        /// </summary>
        protected override void OpenUrl(string url, bool useNativeView = false)
        {
            if (IsWebViewAvailable())
            {
                base.OpenUrl(url, useNativeView);
            }
            else
            {
                OpenAlternatePopup();
            }
        }
        #endregion

        #region Private Methods
        private bool IsWebViewAvailable()
        {
            return true;
        }

        private static void TriggerCloseFlowAction()
        {
            TriggerFlowAction(FlowActions.CLOSE);
        }
        #endregion

        #region Protected Classes
        protected static class FlowActions
        {
            public const string CLOSE = "CLOSE";
        }
        #endregion
    }
}
