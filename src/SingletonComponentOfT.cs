/*
 * Keeps one static instance per component type T. Instance finds a GameObject named after T and
 * reuses or adds the component there, or creates that GameObject, and keeps it across scene loads.
 * Initialize, called from Awake, claims the slot, so the most recently awakened copy wins. Clear
 * releases the slot only if it still holds this object.
 */
using UnityEngine;

public abstract class SingletonComponent<T> : SingletonComponent where T : SingletonComponent
{
    private static T m_Instance;

    public static T Instance
    {
        get
        {
            if (IsInstanceNull)
            {   
                CreateInstance();
            }

            return m_Instance;
        }
    }

    private static void CreateInstance()
    {
        if (IsInstanceNull)
        {
            GameObject tmpGO = GameObject.Find(typeof(T).Name);
            if (null != tmpGO)
            {
                m_Instance = tmpGO.GetComponent<T>();
                if (IsInstanceNull)
                {
                    // AddComponent runs Awake, whose Initialize assigns this same object to
                    // m_Instance.
                    m_Instance = tmpGO.AddComponent<T>();
                }
            }
            else
            {
                GameObject singletonGO = new GameObject(typeof(T).Name);
                m_Instance = singletonGO.AddComponent<T>();
            }

            // Keeps the singleton alive when scenes change.
            DontDestroyOnLoad(m_Instance.gameObject);
        }
    }

    public static void PrewarmInstance()
    {
        if(IsInstanceNull)
            CreateInstance();
    }

    public static bool IsInstanceNull
    {
        get { return (null == m_Instance); }
    }

    public override void Clear()
    {
        if (m_Instance == this)
        {
            m_Instance = null;
        }
    }

    protected override void Initialize()
    {
        if (m_Instance != this)
        {
            m_Instance = this as T;
        }
    }
}
