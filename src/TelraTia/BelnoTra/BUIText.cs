/*
 * Unity UI Text that shows either a plain value or the string LocalizationManager returns for a
 * key. The lookup runs on enable and again on each LocaleChanged while enabled. Setting Value
 * clears the key, so later locale changes no longer overwrite the plain text.
 */
#region Using Statements
using UnityEngine;
using UnityEngine.UI;
#endregion

namespace TelraTia.BelnoTra
{
    /// <summary>
    /// A text showing either a plain value or the localized string of a key, which follows
    /// changes of language.
    /// </summary>
    public class BUIText : Text, IBUIElement
    {
        #region Properties
        public string Value
        {
            get { return text; }
            set { SetValue(value); }
        }

        public string LocalizationKey
        {
            get { return m_LocalizationKey; }
            set { SetLocalizationKey(value); }
        }

        public FontStyle FontStyle
        {
            get { return fontStyle; }
            set { fontStyle = value; }
        }
        #endregion

        #region Fields
        [SerializeField]
        private string m_LocalizationKey = string.Empty;

        /// <summary>
        /// Records the LocaleChanged subscription so a second enable never adds a second handler.
        /// </summary>
        private bool m_IsRegistered = false;
        #endregion

        #region Methods
        protected override void OnEnable()
        {
            base.OnEnable();

            Localize();
            RegisterDelegates();
        }

        protected override void OnDisable()
        {
            UnregisterDelegates();

            base.OnDisable();
        }

        private void Localize()
        {
            // With no key or no manager instance, the current text is left as it is.
            if (!string.IsNullOrEmpty(m_LocalizationKey) && !LocalizationManager.IsInstanceNull)
            {
                text = LocalizationManager.Instance.GetLocalizedString(m_LocalizationKey);
            }
        }

        private void RegisterDelegates()
        {
            if (!m_IsRegistered && !LocalizationManager.IsInstanceNull)
            {
                LocalizationManager.Instance.LocaleChanged += Localize;
                m_IsRegistered = true;
            }
        }

        private void UnregisterDelegates()
        {
            // The flag is reset even when the manager no longer exists, so a later enable can
            // subscribe again.
            if (m_IsRegistered && !LocalizationManager.IsInstanceNull)
            {
                LocalizationManager.Instance.LocaleChanged -= Localize;
            }

            m_IsRegistered = false;
        }

        private void SetLocalizationKey(string key)
        {
            m_LocalizationKey = key;

            if (string.IsNullOrEmpty(key))
            {
                // An empty key clears the text rather than keeping the previous localized string.
                text = string.Empty;
            }
            else
            {
                // The key itself is shown until Localize replaces it, which it does only if a
                // manager instance exists.
                text = key;
                Localize();
            }
        }

        private void SetValue(string value)
        {
            // A plain value replaces the localized one.
            m_LocalizationKey = string.Empty;
            text = value;
        }
        #endregion
    }
}
