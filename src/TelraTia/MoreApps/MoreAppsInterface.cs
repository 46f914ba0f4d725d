using System;
using System.Collections;
using System.Collections.Generic;
using TelraTia.AgeGates;
using TelraTia.BelnoTra.Views.Dialogs;
using TelraTia.Telemetry;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TelraTia.MoreApps
{
    public class MoreAppsInterface : MonoBehaviour
    {
        private const string SAVE_MANAGER_MORE_APPS_VIEWED_KEY = "MORE_APPS_ALREADY_VIEWED";
        private const string MORE_APPS_LOCATION = "MoreApps";
        private const string TELEMETRY_MORE_APPS_PAGE_UNIQUE_VIEW = "MoreApps.PageUniqueView";
        private const string TELEMETRY_MORE_APPS_PAGE_VIEW = "MoreApps.PageView";
        private const string TELEMETRY_MORE_APPS_PAGE_ERROR = "MoreApps.PageError";
        private const string TELEMETRY_MORE_APPS_PAGE_TIMEOUT = "MoreApps.PageTimeout";
        private const string TELEMETRY_MORE_APPS_PAGE_EXIT = "MoreApps.PageExit";
        private const string TELEMETRY_MORE_APPS_PAGE_SERVED = "MoreApps.PageServed";
        private const string TELEMETRY_MORE_APPS_PAGE_TAPPED = "MoreApps.PageTapped";
        private const string TELEMETRY_MORE_APPS_APP_STORE_REQUESTED = "MoreApps.AppStoreRequested";
        private const string TELEMETRY_MORE_APPS_APP_STORE_SHOWN = "MoreApps.AppStoreShown";
        private const string TELEMETRY_MORE_APPS_LEFT_APP = "MoreApps.LeftApp";
        private const string TELEMETRY_MORE_APPS_DOWNLOAD_TAPPED = "MoreApps.DownloadTapped";
        private const string TELEMETRY_MORE_APPS_FIRST_APP_DOWNALODED = "MoreApps.FirstAppDownloaded";
        private const string TELEMETRY_USER_PROPERTY_MORE_APPS_BUTTON_TAPPED = "MoreApps_ButtonTapped";
        private const string TELEMETRY_USER_PROPERTY_MORE_APPS_DOWNLOAD_TAPPED = "MoreApps_DownloadTapped";
        private const string TELEMETRY_APP_PAYLOAD = "AppClickedOn";
        private const string FLOW_MORE_APPS_CONTENT_VERIFICATION = "GO_TO_MORE_APPS_CONTENT_VERIFICATION";
        private const string VIEW_MORE_APPS_CONTENT_VERIFICATION = "MORE_APPS_CONTENT_VERIFICATION";
        private const string CALLBACK_PREFIX = "jcallback://";
        private const string CALLBACK_COMMAND_PREFIX = "command";
        private const string CALLBACK_COMMAND_LOADED = "moreAppsLoaded";
        private const string CALLBACK_COMMAND_CLOSE = "close";
        private const string CALLBACK_COMMAND_CLOSE_FINISHED = "closeFinished";
        private const string CALLBACK_COMMAND_OPEN_STORE = "openStorePreview";
        private const string CALLBACK_COMMAND_OPEN_URL = "openUrl";
        private const string CALLBACK_COMMAND_NUMBER_CODE_FAILED = "ageGailFailed";
        private const string CALLBACK_COMMAND_NUMBER_CODE_CANCELED = "ageGailCancled";
        private const string CALLBACK_COMMAND_ERROR = "moreAppsError";
        private const char COMMAND_SEPARATOR = '/';
        private const float MORE_APPS_LOADING_TIMEOUT = 15.0f;
        private const float MORE_APPS_LOADING_TIMEOUT_LOW_END = 25.0f;
        private const int MORE_APPS_CONTENT_AGE_GATE_MAX_ATTEMPTS = 2;
        private const string NO_INTERNET_POPUP_MSG_KEY = "NO_INTERNET_POPUP_MSG";
        private const string MORE_APPS_PAGE_OVERLAY_RESOURCE = "MoreAppsOverlayScreen";
        private const string FLOW_CLOSE_KEY = "CLOSE";
        private const string FLOW_CONFIRM_BUTTON_MSG = "CONFIRM_BUTTON_MSG";
        private const string MORE_APPS_BUTTON_PRESSED_SAVE_KEY = "MORE_APPS_BUTTON_PRESSED";
        private const string MORE_APPS_DOWNLOAD_PRESSED_SAVE_KEY = "MORE_APPS_DOWNLOAD_PRESSED";

        protected RenmeRio.OnReacheabiltyChanged m_InternetReachabilityCallback;

        protected bool m_MoreAppsPageAlreadyViewed;
        protected bool m_IsMoreAppsViewLoaded;
        protected bool m_IsMoreAppsWebViewInitialized;
        protected bool m_IsHandlingError;
        protected bool m_IsClosing;

        protected int m_MoreAppsButtonTappedCount;
        protected int m_DownloadButtonTappedCount;
        private enum PostAgeGateActionType
        {
            None,
            OpenUrl,
            OpenStore
        }
        PostAgeGateActionType m_PostContentAgeGateAction = PostAgeGateActionType.None;
        string m_StorePreviewAppId=string.Empty;
        string m_StorePreviewActionUrl=string.Empty;
        string m_OpenUrl;

        private GameObject m_TouchBlocker;

        private void Awake()
        {
            // init button taps
            m_MoreAppsButtonTappedCount = SaveManager.Instance.Load(MORE_APPS_BUTTON_PRESSED_SAVE_KEY, 0);
            m_DownloadButtonTappedCount = SaveManager.Instance.Load(MORE_APPS_DOWNLOAD_PRESSED_SAVE_KEY, 0);

            // Callback to close when internet is down
            m_InternetReachabilityCallback = InternetStatusChange;
            RenmeRio.Instance.RegisterCallback(m_InternetReachabilityCallback);

            MoreAppsManager.Instance.MoreAppsOpeningCallback();

            SendTelemetryMoreAppsButtonPressed();

            m_MoreAppsPageAlreadyViewed = SaveManager.Instance.Load(SAVE_MANAGER_MORE_APPS_VIEWED_KEY, false);

            MoreAppsManager.Instance.HideMoreAppsButtonImmediately(false);

            GameObject overlayPrefab;
            if (!String.IsNullOrEmpty(MoreAppsManager.Instance.CustomOverlayPath))
            {
                overlayPrefab = Resources.Load(MoreAppsManager.Instance.CustomOverlayPath) as GameObject;
            }
            else
            {
                overlayPrefab = Resources.Load(MORE_APPS_PAGE_OVERLAY_RESOURCE) as GameObject;
            }

            if (overlayPrefab != null)
            {
                m_TouchBlocker = Instantiate(overlayPrefab);
                m_TouchBlocker.transform.parent = this.gameObject.transform;

                const float offset = 1.0f;
                Vector3 position = CameraManager.Instance.GUICamera.transform.position.z < 0 ? 
                    new Vector3(0, 0, CameraManager.Instance.GUICamera.transform.position.z + offset) : 
                        new Vector3(0, 0, CameraManager.Instance.GUICamera.transform.position.z - offset);
                m_TouchBlocker.transform.position = position;
            }
            else
            {
                Debug.LogError("Overlay prefab is null");
            }
        }

        // Remove callbacks
        private void OnDestroy()
        {
            m_IsClosing = true;

            StopAllCoroutines();
            
            if (!RenmeRio.IsInstanceNull)
            {
                RenmeRio.Instance.UnRegisterCallback(m_InternetReachabilityCallback);
            }
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                MoreAppsManager.Instance.WebViewLostFocus = true;
#if !UNITY_IOS
                CloseMoreApps();
#endif
            }
        }

        public void ShowMoreAppsWebView()
        {
            m_TouchBlocker.SetActive(true);

            if (m_IsClosing)
            {
                return;
            }
            
            StartCoroutine("StartLoadingTimeout");
               
            if (!m_IsMoreAppsWebViewInitialized)
            {
#if !UNITY_IOS
                var cacheSetting = MoreAppsManager.Instance.Configuration.WebViewCaching;
                MoreAppsAndroid.OpenMoreAppsWebView(gameObject.name, MoreAppsManager.Instance.ContentURL, cacheSetting);
#else
                MoreAppsIOS.Initialize(gameObject.name);
#endif
                m_IsMoreAppsWebViewInitialized = true;
            }
            else
            {
                ShowWebView();
            }
        }

        protected void InternetStatusChange(bool isReachable)
        {
            if (!isReachable)
            {
                HandleMoreAppsError();
            }
        }

        // Close the more apps browser and show a no internet popup
        protected void HandleMoreAppsError()
        {
            if (FlowManager.Instance.CurrentViewNode.Key == VIEW_MORE_APPS_CONTENT_VERIFICATION)
            {
                m_IsHandlingError = true;
                FlowManager.Instance.TriggerAction(FLOW_CLOSE_KEY, null, null, LoadSceneMode.Additive);
            }
            else
            {
                HandleMoreAppsErrorInCurrentView();
            }
        }

        protected void HandleMoreAppsErrorInCurrentView()
        {
            CloseMoreApps();
            ShowErrorMessage();
        }

        protected virtual void OpenStore(string appId, string url)
        {
#if UNITY_IOS
            MoreAppsIOS.HideWebView();
#else
            MoreAppsAndroid.SendToAnalytics();
            CloseMoreApps();
#endif
            Utils.OpenStore(appId, url);

            if (!MoreAppsManager.IsInstanceNull)
            {
                MoreAppsManager.Instance.LogTelemetryEventWithLocation(TELEMETRY_MORE_APPS_PAGE_SERVED);
            }

            EllaRix.LogEvent(TELEMETRY_MORE_APPS_APP_STORE_SHOWN);
            EllaRix.LogEvent(TELEMETRY_MORE_APPS_LEFT_APP);
        }

        [ContextMenu("ShowContentAgeGate")]
        protected virtual void ShowContentAgeGate()
        {
            HideMoreAppsWebView();

            var contentVerificationParameters = new Dictionary<string, object>();
            contentVerificationParameters.Add("CLOSED_ACTION", new Action<AgeGate.eResult>(OnAgeGateClosed));
            contentVerificationParameters.Add("SHOW_LEAVING_NOTE", true);
            contentVerificationParameters.Add("MAX_ATTEMPTS", MORE_APPS_CONTENT_AGE_GATE_MAX_ATTEMPTS);
            contentVerificationParameters.Add("AGE_GATE_FIRING_LOCATION", MORE_APPS_LOCATION);
            FlowManager.Instance.TriggerAction(FLOW_MORE_APPS_CONTENT_VERIFICATION, contentVerificationParameters, null, LoadSceneMode.Additive);
            m_TouchBlocker.SetActive(false);
        }

        protected virtual void ShowErrorMessage()
        {
            ShowMessageBox(LocalizationManager.Instance.GetLocalizedString(NO_INTERNET_POPUP_MSG_KEY));
        }

        protected void SpinnerCancel(string commandString)
        {
            Utils.ShowSpinner(false);
            CloseMoreApps();
        }

        // Handles the callback commands sent from the web view
        protected void HandleCommand(string commandString)
        {
            if (commandString.StartsWith(CALLBACK_PREFIX))
            {
                commandString = commandString.Remove(0, CALLBACK_PREFIX.Length);
            }

            string[] commandTokens = commandString.Split(COMMAND_SEPARATOR);
            if (commandTokens.Length > 1 && commandTokens[0] == CALLBACK_COMMAND_PREFIX)
            {
                string command = commandTokens[1];
                if (command == CALLBACK_COMMAND_LOADED)
                {
                    HandleCommandLoaded();
                }
                else if (command == CALLBACK_COMMAND_OPEN_STORE && commandTokens.Length == 4)
                {
                    SendTelemetryDownloadButtonPressed();

                    EllaRix.LogEvent(TELEMETRY_MORE_APPS_APP_STORE_REQUESTED);
                    // send the moreApps id and action url
                    string appId = commandTokens[2];
                    string actionUrl = System.Uri.UnescapeDataString(commandTokens[3]);
                    HandleCommandOpenStore(appId, actionUrl);
                }
                else if (command == CALLBACK_COMMAND_CLOSE)
                {
                    bool closeImmediately = true;
                    if (commandTokens.Length >= 3)
                    {
                        bool.TryParse(commandTokens[2], out closeImmediately);
                    }
                    HandleCommandClose(closeImmediately);
                }
                else if (command == CALLBACK_COMMAND_CLOSE_FINISHED)
                {
                    if (m_IsClosing)
                    {
                        Destroy(gameObject);
                    }
                    else
                    {
                        CloseMoreApps();
                    }
                }
                else if (command == CALLBACK_COMMAND_ERROR)
                {
                    HandleCommandError();
                }
                else if (command == CALLBACK_COMMAND_OPEN_URL && commandTokens.Length == 3)
                {
                    var url = Uri.UnescapeDataString(commandTokens[2]);
                    HandleCommandOpenUrl(url);
                }
                else
                {
                    Debug.Log("Unkown command: " + commandString);
                }
            }
        }

        // If no response from the web view in more apps loading timeout time we close and show a error message
        protected IEnumerator StartLoadingTimeout()
        {
            float timeout = HardwareManager.Instance.IsLowEndDevice() ? 
                MORE_APPS_LOADING_TIMEOUT_LOW_END : MORE_APPS_LOADING_TIMEOUT;
            yield return new WaitForSeconds(timeout);
            
            if(!m_IsMoreAppsViewLoaded)
            {
                if (!MoreAppsManager.IsInstanceNull)
                {
                    var timeoutData = new Dictionary<string, string>();
                    timeoutData["Timeout"] = timeout.ToString();
                    MoreAppsManager.Instance.LogTelemetryEventWithLocation(TELEMETRY_MORE_APPS_PAGE_TIMEOUT, timeoutData);
                }
                HandleMoreAppsError();
            }
        }

        // Close the more apps web view
        protected void CloseMoreApps(bool destroyInstantly = true)
        {
            if (!MoreAppsManager.IsInstanceNull)
            {
                MoreAppsManager.Instance.LogTelemetryEventWithLocation(TELEMETRY_MORE_APPS_PAGE_EXIT);
            }

            m_IsClosing = true;
            CloseMoreAppsWebView();
            MoreAppsManager.Instance.MoreAppsFinishedCallback();

            if (destroyInstantly)
            {
                Destroy(gameObject);
            }
        }
        
        // Send telemetry event and count successful web view requests
        protected void SendTelemetryMoreAppsButtonPressed()
        {
            ++m_MoreAppsButtonTappedCount;
            SaveManager.Instance.Save(MORE_APPS_BUTTON_PRESSED_SAVE_KEY, m_MoreAppsButtonTappedCount);
            EllaRix.SetUserProperties(new Dictionary<string, string>
            {
                {TELEMETRY_USER_PROPERTY_MORE_APPS_BUTTON_TAPPED, m_MoreAppsButtonTappedCount.ToString()}
            });
        }
        
        protected void SendTelemetryDownloadButtonPressed()
        {
            ++m_DownloadButtonTappedCount;
            SaveManager.Instance.Save(MORE_APPS_DOWNLOAD_PRESSED_SAVE_KEY, m_DownloadButtonTappedCount);
            EllaRix.SetUserProperties(new Dictionary<string, string>
            {
                {TELEMETRY_USER_PROPERTY_MORE_APPS_DOWNLOAD_TAPPED, m_DownloadButtonTappedCount.ToString()}
            });
        }

        protected virtual void HandleCommandClose(bool destroyInstantly)
        {
            m_IsMoreAppsViewLoaded = false;
#if UNITY_IOS
            if (destroyInstantly)
            {
                CloseMoreApps();
            }
#else
            CloseMoreApps(destroyInstantly);
#endif
        }

        protected virtual void HandleCommandOpenStore(string appId, string actionUrl)
        {
            var xamyPayload = new Dictionary<string, string>();
            xamyPayload[TELEMETRY_APP_PAYLOAD] = appId;
            
            EllaRix.LogEvent(TELEMETRY_MORE_APPS_DOWNLOAD_TAPPED, xamyPayload);
            if (MoreAppsManager.Instance.Configuration.UseContentAgeGate)
            {
                m_StorePreviewAppId = appId;
                m_StorePreviewActionUrl = actionUrl;
                m_PostContentAgeGateAction = PostAgeGateActionType.OpenStore;
                ShowContentAgeGate();
            }
            else
            {
                OpenStore(appId, actionUrl);
            }
            if (!MoreAppsManager.IsInstanceNull)
            {
                MoreAppsManager.Instance.LogTelemetryEventWithLocation(TELEMETRY_MORE_APPS_PAGE_TAPPED);
            }
        }

        protected virtual void HandleCommandLoaded()
        {
            if (!m_MoreAppsPageAlreadyViewed)
            {
                m_MoreAppsPageAlreadyViewed = true;
                SaveManager.Instance.Save(SAVE_MANAGER_MORE_APPS_VIEWED_KEY, true);

                if (!MoreAppsManager.IsInstanceNull)
                {
                    MoreAppsManager.Instance.LogTelemetryEventWithLocation(TELEMETRY_MORE_APPS_PAGE_UNIQUE_VIEW);
                }
            }

            if (!MoreAppsManager.IsInstanceNull)
            {
                MoreAppsManager.Instance.LogTelemetryEventWithLocation(TELEMETRY_MORE_APPS_PAGE_VIEW);
            }

            m_IsMoreAppsViewLoaded = true;
            StopCoroutine("StartLoadingTimeout");
        }

        protected virtual void HandleCommandError()
        {
            HandleMoreAppsError();
            EllaRix.LogEvent(TELEMETRY_MORE_APPS_PAGE_ERROR);
        }

        protected static void CloseMoreAppsWebView()
        {
#if UNITY_IOS
            MoreAppsIOS.Close();
#else
            MoreAppsAndroid.CloseMoreAppsWebView();
#endif
            MoreAppsManager.Instance.Pause(false);

        }

        protected static void HideMoreAppsWebView()
        {
#if UNITY_IOS
            MoreAppsIOS.HideWebView();
#else
            MoreAppsAndroid.HideMoreAppsWebView();
#endif
            MoreAppsManager.Instance.Pause(false);
        }

        protected static void ShowWebView()
        {
            MoreAppsManager.Instance.Pause(true);
#if UNITY_IOS
            MoreAppsIOS.ShowWebView();
#else
            MoreAppsAndroid.ShowMoreAppsWebView();
#endif
        }

        private void HandleCommandOpenUrl(string url)
        {
            if (MoreAppsManager.Instance.Configuration.UseContentAgeGate)
            {
                m_OpenUrl = url;
                m_PostContentAgeGateAction = PostAgeGateActionType.OpenUrl;
                ShowContentAgeGate();
            }
            else
            {
                OpenUrl(url);
            }
        }

        private void OpenUrl(string url)
        {
            if (RenmeRio.Instance.IsInternetReachable)
            {
#if UNITY_IOS
                MoreAppsIOS.OpenUrl(url);
#else
                NativeWebViewManager.NativeWebViewShowView(url);
#endif
            }
            else
            {
                ShowMessageBox(LocalizationManager.Instance.GetLocalizedString(NO_INTERNET_POPUP_MSG_KEY));
            }
        }

        private void OnAgeGateClosed(AgeGate.eResult result)
        {
            if (m_IsClosing)
            {
                return;
            }

            if (m_IsHandlingError)
            {
                HandleMoreAppsErrorInCurrentView();
                return;
            }
            if (FlowManager.Instance.LastActiveViewKey == VIEW_MORE_APPS_CONTENT_VERIFICATION)
            {
                if (result == AgeGate.eResult.SUCCESS)
                {
                    switch (m_PostContentAgeGateAction)
                    {
                        case PostAgeGateActionType.OpenStore:
                            OpenStore(m_StorePreviewAppId, m_StorePreviewActionUrl);
                            break;
                        case PostAgeGateActionType.OpenUrl:
                            OpenUrl(m_OpenUrl);
                            break;
                        default:
                            Debug.LogWarning("No PostAgeGateAction specified");
                            break;
                    }
                }
                if (result == AgeGate.eResult.FAILED)
                {
                    CloseMoreApps();
                }
                else if (!m_IsClosing)
                {
                    m_TouchBlocker.SetActive(true);
                    ShowWebView();
                }
            }
        }

        private void ShowMessageBox(string message)
        {
            DialogBuilder dialogBuilder = new DialogBuilder();
            dialogBuilder.IsLocalized = false;
            dialogBuilder.MessageText = message;
            dialogBuilder.ConfirmButtonText = LocalizationManager.Instance.GetLocalizedString(FLOW_CONFIRM_BUTTON_MSG);
            dialogBuilder.Confirmed += () => 
            {
                FlowManager.Instance.TriggerAction(FLOW_CLOSE_KEY, null, null, LoadSceneMode.Additive);
            }; 
            dialogBuilder.ShowDialog();
        }
    }
}
