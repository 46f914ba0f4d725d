using TelraTia.Settings.Configurations;

namespace TelraTia.Settings.ButtonEffects
{
    /// <summary>
    /// A button effect that handles the "Help & FAQ" app setting.
    /// Intended to be used with a BUIButton.
    ///
    /// Provides App-specific information to HELP/FAQ content prior to display.
    /// </summary>
    public class HelpAndFaqOpenUrlButtonEffect : UrlAltPopupButtonEffect
    {
        #region Private Constants
        private const string ESCAPED_NEWLINE = "\\n";
        private const string JAVASCRIPT_FORMAT = "var landanoFormData='{0}';\n{1}";
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the title of the
        /// alternate popup
        /// </summary>
        /// <value>The title.</value>
        protected override string Title 
        {
            get { return (m_Configuration != null) ? m_Configuration.HelpAndFaqTitle : string.Empty; }
        }

        /// <summary>
        /// Gets the text to display in the
        /// alternate popup.
        /// </summary>
        /// <value>The text.</value>
        protected override string Text 
        {
            get { return (m_Configuration != null) ? m_Configuration.HelpAndFaq : string.Empty; }
        }
        #endregion

        #region Protected Methods

        protected override string ProcessJavascript(string originalSource)
        {
            string deviceInfo = GetDeviceInfo();

            string result = string.Format(JAVASCRIPT_FORMAT, deviceInfo, originalSource);

            return result;
        }
        #endregion

        #region Private Methods

        private static string GetDeviceInfo()
        {
            var deviceInfo = string.Concat(UnityEngine.SystemInfo.operatingSystem, ESCAPED_NEWLINE, UnityEngine.SystemInfo.deviceModel);
            return deviceInfo;
        }
        #endregion
    }
}
