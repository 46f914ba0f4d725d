/*
 * Opens a configured URL after the age-gating flow inherited from AgeGateButtonEffect. On release
 * the base handler first asks ArePreconditionsSatisfied, which here is the network connectivity
 * check. It then either shows the age gate or succeeds at once. Success calls the parameterless
 * OpenUrl, which looks up the URL for the serialized URL type in the current configuration. It
 * opens that URL either in the native web view, optionally with an injected script, or through
 * Utils.OpenUrl.
 */
using System.Collections.Generic;
using TelraTia.BelnoTra;
using TelraTia.BelnoTra.Views.Dialogs;
using TelraTia.NativeUtilities.NativeWebView;
using TelraTia.Settings.Configurations;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TelraTia.Settings.ButtonEffects
{
    /// <summary>
    /// A button effect that overrides standard Age Gate logic
    /// to provide the ability to Open a Url.
    /// </summary>
    public class OpenUrlButtonEffect : AgeGateButtonEffect
    {
        #region Private Constants
        private const string DEBUG_TAG = "BelnoTra";
        #endregion

        #region Private Serialized Fields
        [Header("Open Url Button Effect")]
        [SerializeField]
        private SettingsConfiguration.eUrlType m_UrlType;
        [SerializeField]
        private bool m_UseNativeWebView;
        #endregion

        #region Private Serialized Fields
        [Header("Native Web View")]
        [ConditionalShow("m_UseNativeWebView")]
        [SerializeField]
        private TextAsset m_JavascriptSource;
        #endregion

        #region Protected Methods
        /// <summary>
        /// When this returns false, the base release handler skips both the age gate and the URL.
        /// </summary>
        protected override bool ArePreconditionsSatisfied()
        {
            return NetworkReachabilityDialog.EvaluateConnectivity();
        }

        protected override void OnAgeGateSuccess()
        {
            base.OnAgeGateSuccess();
            OpenUrl();
        }

        /// <summary>
        /// A null or empty URL does nothing. Subclasses can intercept here, as
        /// UrlAltPopupButtonEffect does.
        /// </summary>
        protected virtual void OpenUrl(string url, bool useNativeView = false)
        {
            if(!string.IsNullOrEmpty(url))
            {
                if(useNativeView)
                {
                    OpenNativeWebView(url);
                }
                else
                {
                    Utils.OpenUrl(url);
                }
            }
        }

        /// <summary>
        /// Hook applied to the script asset's text before it is passed to the native web view; the
        /// base returns it unchanged.
        /// </summary>
        protected virtual string ProcessJavascript(string originalSource)
        {
            return originalSource;
        }

        protected static void TriggerFlowAction(string action, Dictionary<string, object> parameters = null)
        {
            FlowManager.Instance.TriggerAction(action, parameters, null, LoadSceneMode.Additive);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// A null configuration yields an empty string, which OpenUrl then ignores.
        /// </summary>
        private static string GetUrl(SettingsConfiguration config, SettingsConfiguration.eUrlType urlType)
        {
            string url = string.Empty;
            if(config != null)
            {
                url = config.GetUrl(urlType);
            }
            return url;
        }

        /// <summary>
        /// The script option is added only when a script asset is assigned and its text is
        /// non-empty; otherwise the URL opens with no script.
        /// </summary>
        private void OpenNativeWebView(string url)
        {
            if(m_JavascriptSource != null && !string.IsNullOrEmpty(m_JavascriptSource.text))
            {
                string source = m_JavascriptSource.text;
                string processedSource = ProcessJavascript(source);
                NativeWebViewManager.Instance.OpenNativeWebView(url, NativeWebViewOption.Javascript(processedSource));
            }
            else
            {
                NativeWebViewManager.Instance.OpenNativeWebView(url);
            }
        }

        /// <summary>
        /// Runs after the age gate passes, or directly when gating is off, using the inspector
        /// choice of native or external viewing.
        /// </summary>
        private void OpenUrl()
        {
            string url = GetUrl(m_Configuration, m_UrlType);

            OpenUrl(url, m_UseNativeWebView);
        }
        #endregion
    }
}
