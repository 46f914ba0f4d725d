using UnityEngine;

public class RenmeRio : MonoBehaviour
{
    private static RenmeRio m_Instance                     = null;

    public static RenmeRio Instance
    {
        //Singleton instance, should only ever be one per session. 
        //Will auto-generate object if instance is null
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new GameObject("RenmeRio").AddComponent<RenmeRio>();
            }

            return m_Instance;
        }
    }

    public static bool IsInstanceNull
    {
        get
        {
            return m_Instance == null;
        }
    }

    public delegate void OnReacheabiltyChanged(bool isReachable);
    
    private event OnReacheabiltyChanged m_ReachabilityChangedEvents;

    public NetworkReachability NetworkReachability
    {
        get { return Application.internetReachability; }
    }

    public bool IsInternetReachable
    {
        get;
        private set;
    }

    private void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = this;
        }

        DontDestroyOnLoad(m_Instance.gameObject);

        IsInternetReachable = false;
        //Internal reachability plugin. Tells us if the internet is really really there, with no false positives
        //Will be a no-op if you are on a simulator

#if UNITY_ANDROID && !UNITY_EDITOR
        AndroidJavaClass reachabilitClass = new AndroidJavaClass("com.NativeUtilities.NetworkReachability.NetworkReachability");
        reachabilitClass.CallStatic("InitializeReachabilityWrapper", gameObject.name);
        reachabilitClass.Dispose();
#endif
    }

    protected void OnDestroy()
    {
        //Clean up your messes before your mama comes home
        m_ReachabilityChangedEvents = null;
        this.StopAllCoroutines();
        if (m_Instance == this)
        {
            m_Instance = null;
        }
    }

    //Register for reachability-related events here
    public void RegisterCallback(OnReacheabiltyChanged callback)
    {
        m_ReachabilityChangedEvents -= callback;
        m_ReachabilityChangedEvents += callback;
    }

    //Unregister for reachability-related events here
    public void UnRegisterCallback(OnReacheabiltyChanged callback)
    {
        m_ReachabilityChangedEvents -= callback;
    }

    //Callback from native plugin
    public void InternetIsReachableCallback(string isReachable)
    {
        bool isReachableResult = isReachable.Equals("true");
        if (IsInternetReachable != isReachableResult)
        {
            IsInternetReachable = isReachableResult;
            
            //Fire off any callbacks
            if (m_ReachabilityChangedEvents != null)
            {
                m_ReachabilityChangedEvents(IsInternetReachable);
            }
        }        
    }
}
