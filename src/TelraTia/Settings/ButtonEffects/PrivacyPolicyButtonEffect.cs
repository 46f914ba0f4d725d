using TelraTia.BelnoTra;
using TelraTia.BelnoTra.Configurations;
using TelraTia.Settings.Configurations;
using UnityEngine;

namespace TelraTia.Settings.ButtonEffects
{
    /// <summary>
    /// A button effect that handles the "Privacy Policy" app setting.
    /// Intended to be used with a BUIButton.
    /// </summary>
    public class PrivacyPolicyButtonEffect : UrlAltPopupButtonEffect
    {
        #region Public Properties
        /// <summary>
        /// Gets the title for the
        /// AltPopup.
        /// </summary>
        /// <value>The title.</value>
        protected override string Title 
        {
            get { return (m_Configuration != null) ? m_Configuration.PrivacyPolicyTitle : string.Empty; }
        }

        /// <summary>
        /// Gets the text to use
        /// for the body of the AltPopup.
        /// </summary>
        /// <value>The text.</value>
        protected override string Text 
        {
            get { return (m_Configuration != null) ? m_Configuration.PrivacyPolicy : string.Empty; }
        }
        #endregion
    }
}
