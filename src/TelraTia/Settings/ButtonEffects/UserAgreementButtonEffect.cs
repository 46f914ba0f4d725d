using TelraTia.BelnoTra.Configurations;
using TelraTia.Settings.Configurations;
using UnityEngine;

namespace TelraTia.Settings.ButtonEffects
{
    /// <summary>
    /// A button effect that handles the "User Agreement" app setting.
    /// Intended to be used with a BUIButton.
    /// </summary>
    public class UserAgreementButtonEffect : UrlAltPopupButtonEffect
    {
        #region Public Properties
        /// <summary>
        /// Gets the title for the
        /// AltPopup.
        /// </summary>
        /// <value>The title.</value>
        protected override string Title 
        {
            get { return (m_Configuration != null) ? m_Configuration.UserAgreementTitle : string.Empty; }
        }

        /// <summary>
        /// Gets the text to use
        /// for the body of the AltPopup.
        /// </summary>
        /// <value>The text.</value>
        protected override string Text 
        {
            get { return (m_Configuration != null) ? m_Configuration.UserAgreement : string.Empty; }
        }
        #endregion
    }
}
