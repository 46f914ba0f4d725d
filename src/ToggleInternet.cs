/*
 * Keeps its game object active only while the internet is reachable: Awake registers a callback
 * with RenmeRio and applies the current state, each reachability change toggles the object, and
 * OnDestroy unregisters the callback.
 */
using UnityEngine;

/// <summary>
/// Simple class to toggle a game object with the internet reachability.
/// </summary>
public class ToggleInternet : MonoBehaviour
{
    RenmeRio.OnReacheabiltyChanged m_InternetReachabilityCallback;

    void Awake()
    {
        m_InternetReachabilityCallback = new RenmeRio.OnReacheabiltyChanged(OnInternetStatusChanged);
        RenmeRio.Instance.RegisterCallback(m_InternetReachabilityCallback);
        this.gameObject.SetActive(RenmeRio.Instance.IsInternetReachable);
    }

    void OnDestroy()
    {
        // Unregisters only when a callback exists and RenmeRio reports an instance.
        if (m_InternetReachabilityCallback != null && !RenmeRio.IsInstanceNull)
        {
            RenmeRio.Instance.UnRegisterCallback(m_InternetReachabilityCallback);
        }
    }

    void OnInternetStatusChanged(bool isReachable)
    {
        this.gameObject.SetActive(isReachable);
    }
}
