using System;
using TelraTia.NativeUtilities.NativeWebView;
using TelraTia.NativeUtilities.NativeWebView.Telemetry;
using TelraTia.NativeUtilities.NativeWebView.Utilities;
using TelraTia.NativeUtilities.NativeWebView.Utilities.Workers.Android;
using UnityEngine;

/// <summary>
/// When using a native workers, functional delegates are preferred.
/// </summary>
public class NativeWebViewManager : SingletonComponent<NativeWebViewManager>
{
    public string CallbackMethodName
    {
        get
        {
            Action<string> handleCallback = HandleWebViewCallback;
            return handleCallback == null ? string.Empty : handleCallback.Method.Name;
        }
    }

    public bool IsWebViewOpen { get { return m_IsWebViewOpen; } }

    private const string OBSOLETE_MESSAGE = "Use OpenNativeWebView instead";

    private NativeWebViewConfiguration m_Configuration;

    private bool m_IsWebViewOpen;

    protected override void Initialize()
    {
        base.Initialize();

        if (m_Configuration == null)
        {
            m_Configuration = ScriptableObject.CreateInstance<NativeWebViewConfiguration>();
        }

        CallbackHandler.Native.Register(CallbackHandler.eKey.CLOSE, OnClose);
        CallbackHandler.Native.Register(CallbackHandler.eKey.TIMEOUT, OnTimeout);
        CallbackHandler.Native.Register(CallbackHandler.eKey.PAGE_LOAD, OnPageLoad);
    }

    public void OpenNativeWebView(string url, params NativeWebViewOption[] parameters)
    {
        NativeWebViewTelemetry.LogOpenURLTelemetry(url);

        if (parameters != null)
        {
            foreach (NativeWebViewOption option in parameters)
            {
                if (option != null)
                {
                    HandleNativeWebViewOption(option);
                }
            }
        }

        if (Instance.m_Configuration != null)
        {
            NativeWebViewConfiguration config = Instance.m_Configuration;

            if (config.HasWhitelist)
            {
                SetupDomainWhitelist(config.Whitelist);
            }
            else if (config.HasBlacklist)
            {
                SetupDomainBlacklist(config.Blacklist);
            }
        }

        OpenUrlInNativeWebView(url);
        m_IsWebViewOpen = true;
    }

    public static void NativeWebViewShowView(string url)
    {
        Instance.OpenNativeWebView(url);
    }

    [Obsolete(OBSOLETE_MESSAGE)]
    public static void NativeWebViewShowViewWithCallback(string gameObjectName, string callbackName, string url)
    {
        // NOTE: Delegate are used to share context between native plugins that require it.
        // Do not remove!
        // Calling a delegate instead of using a function pointer
        // automatically references the class context and creates a closure.
        // This is not visible in the class so that the behaviours remain the static nature.
        // This also prevents other worker implementations from needing to know about delegates (why they are not listed in the platform interface)

        Action closeCallback = delegate
                               {
                                   GameObject obj = GameObject.Find(gameObjectName);

                                   if (obj != null)
                                   {
                                       obj.SendMessage(callbackName);
                                   }
                               };

        Instance.OpenNativeWebView(url, NativeWebViewOption.OnClose(closeCallback));
    }

    //Callback from native view.
    //Should not be renamed without updating callers.
    public void CloseCurrentWebView(string message = "")
    {
        CloseNativeWebView();
    }

    private static void OpenUrlInNativeWebView(string url)
    {
        NativeWebViewWorker.OpenURL(url);
    }

    private static void CloseNativeWebView()
    {
        NativeWebViewWorker.CloseView();
    }

    private static void SetupPageLoadJavascript(string javascriptSource)
    {
        NativeWebViewWorker.SetupPageLoadJavascript(javascriptSource);
    }

    private static void SetupDomainBlacklist(string domainBlacklist)
    {
        NativeWebViewWorker.SetupDomainBlacklist(domainBlacklist);
    }

    private static void SetupDomainWhitelist(string domainWhitelist)
    {
        NativeWebViewWorker.SetupDomainWhitelist(domainWhitelist);
    }

    /// <summary>
    /// Directly returns the current URL that the native UIWebView is trying to load.
    /// The response may be 'null' if nothing could be found!
    /// The iOS implementation will never return 'null', however.
    /// </summary>
    /// <returns>The current URL.</returns>
    private static string GetCurrentURL()
    {
        return NativeWebViewWorker.GetCurrentURL();
    }

    private static void HandleNativeWebViewOption(NativeWebViewOption option)
    {
        switch (option.OptionType)
        {
            case NativeWebViewOption.eType.CloseCallback:
            case NativeWebViewOption.eType.TimeoutCallback:
            case NativeWebViewOption.eType.PageLoadedCallback:
            {
                Action callback = option.OptionAs<Action>();

                if (callback != null)
                {
                    CallbackHandler.User.Register(option.OptionType, callback);
                }
                break;
            }
            case NativeWebViewOption.eType.Javascript:
            {
                string source = option.OptionAs<string>();

                if (!string.IsNullOrEmpty(source))
                {
                    SetupPageLoadJavascript(source);
                }
                break;
            }
        }
    }

    private static void Cleanup()
    {
        CallbackHandler.User.Clear();
    }

    private static void OnTimeout()
    {
        SafeInvokeCallback(NativeWebViewOption.eType.TimeoutCallback);
    }

    private static void OnClose()
    {
        SafeInvokeCallback(NativeWebViewOption.eType.CloseCallback);
        Instance.m_IsWebViewOpen = false;
        Cleanup();
    }

    private static void OnPageLoad()
    {
        SafeInvokeCallback(NativeWebViewOption.eType.PageLoadedCallback);
    }

    private static void SafeInvokeCallback(NativeWebViewOption.eType type)
    {
        CallbackHandler.User.Invoke(type);
    }

    //Native Delegate.
    //Do not rename without updating callers.
    private void HandleWebViewCallback(string callbackName)
    {
        CallbackHandler.eKey key;

        try
        {
            key = (CallbackHandler.eKey) Enum.Parse(typeof (CallbackHandler.eKey), callbackName);
        }
        catch (ArgumentException)
        {
            return;
        }

        CallbackHandler.Native.Invoke(key);
    }
}
