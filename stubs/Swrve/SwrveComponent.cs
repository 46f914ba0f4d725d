// Stand-in for the Swrve SDK's SwrveComponent (outside SDK, not available here), with the members the game's
// modified copy adds (IsInstanceNull, m_OnSwrveInitialized, IsInitialized). One persistent component is created at
// boot, as the SDK's object in the first scene would be, and its SDK initialises at once; it serves no resources.
using System;
using UnityEngine;

public class SwrveComponent : MonoBehaviour
{
    public static event Action m_OnSwrveInitialized;

    private static SwrveComponent s_Instance;

    public SwrveSDK SDK = new SwrveSDK();

    public static SwrveComponent Instance
    {
        get
        {
            if (s_Instance == null)
            {
                CreateInstance();
            }
            return s_Instance;
        }
    }

    public static bool IsInstanceNull
    {
        get { return s_Instance == null; }
    }

    public bool IsInitialized
    {
        get { return SDK.Initialised; }
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void CreateInstance()
    {
        if (s_Instance == null)
        {
            GameObject gameObject = new GameObject("SwrveComponent");
            DontDestroyOnLoad(gameObject);
            s_Instance = gameObject.AddComponent<SwrveComponent>();
        }
    }

    private void Awake()
    {
        if (s_Instance == null)
        {
            s_Instance = this;
        }

        if (!SDK.Initialised)
        {
            SDK.Init();
            if (m_OnSwrveInitialized != null)
            {
                m_OnSwrveInitialized();
            }
        }
    }
}
