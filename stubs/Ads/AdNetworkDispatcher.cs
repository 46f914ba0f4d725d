// Part of the ad network stand-ins (Chartboost, AppLovin, Vungle; outside SDKs, not available here): the SDKs answer
// on the main thread a frame after they are asked, as their native callbacks do, or a while later (an ad's viewer
// closing it). This hidden object runs the answers. It also reads which networks have an ad: those named in the
// environment variable NAILSALON_ADS_FILL (comma-separated, e.g. "Chartboost,AppLovin,Vungle"; unset: none).
using System;
using System.Collections.Generic;
using UnityEngine;

internal class AdNetworkDispatcher : MonoBehaviour
{
    private const string FILL_VARIABLE = "NAILSALON_ADS_FILL";
    // How long a shown ad stays on screen before its viewer closes it.
    public const float AD_SECONDS = 2f;

    private static AdNetworkDispatcher s_Instance;
    private readonly List<KeyValuePair<float, Action>> m_Pending = new List<KeyValuePair<float, Action>>();

    // Whether the network has an ad to give (read at each request).
    public static bool Fills(string network)
    {
        string fill = Environment.GetEnvironmentVariable(FILL_VARIABLE) ?? string.Empty;
        return Array.Exists(fill.Split(','), name => string.Equals(name.Trim(), network, StringComparison.OrdinalIgnoreCase));
    }

    // Runs the answer at the next frame, or the first frame after the given seconds of engine time.
    public static void Later(Action answer, float seconds = 0f)
    {
        if (s_Instance == null)
        {
            GameObject host = new GameObject("AdNetworks");
            host.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(host);
            s_Instance = host.AddComponent<AdNetworkDispatcher>();
        }
        s_Instance.m_Pending.Add(new KeyValuePair<float, Action>(Time.realtimeSinceStartup + seconds, answer));
    }

    private void Update()
    {
        float now = Time.realtimeSinceStartup;
        List<KeyValuePair<float, Action>> due = m_Pending.FindAll(pending => pending.Key < now);
        m_Pending.RemoveAll(pending => pending.Key < now);
        foreach (KeyValuePair<float, Action> pending in due)
        {
            pending.Value();
        }
    }
}
