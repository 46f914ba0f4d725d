// Part of the ad network stand-ins (Chartboost, AppLovin, Vungle; outside SDKs, not available here): the SDKs answer
// on the main thread a frame after they are asked, as their native callbacks do. This hidden object runs the answers.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class AdNetworkDispatcher : MonoBehaviour
{
    private static AdNetworkDispatcher s_Instance;
    private readonly Queue<Action> m_Pending = new Queue<Action>();

    // Runs the answer at the next frame.
    public static void Later(Action answer)
    {
        if (s_Instance == null)
        {
            GameObject host = new GameObject("AdNetworks");
            host.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(host);
            s_Instance = host.AddComponent<AdNetworkDispatcher>();
        }
        s_Instance.m_Pending.Enqueue(answer);
    }

    private void Update()
    {
        int count = m_Pending.Count;
        for (int i = 0; i < count; i++)
        {
            m_Pending.Dequeue()();
        }
    }
}
