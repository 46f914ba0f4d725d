// The start: boots the stand-in engine and sets the game going as Unity's first scene would, then runs frames.
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using TelraTia.Initialization;
using TelraTia.Initialization.Modules;
using TelraTia.MoreApps;
using UnityEngine;

public static class Program
{
    // The project's module initializers, in dependency order (what the initialization scene holds).
    public static readonly string[] ModuleInitializers =
    {
        "SaveManagerInitializer", "ConfigurationInitializer", "LocalizationInitializer", "AudioManagerInitializer",
        "CameraManagerInitializer", "EllaRixWrapperInitializer", "PackDefinitionInitializer",
        "AdvertisementHelperInitializer", "MoreAppsInitializer", "AppLovinInitializer", "VungleInitializer"
    };

    public static int Main(string[] args)
    {
        int frames = 600;
        int index = Array.IndexOf(args, "--frames");
        if (index >= 0 && index + 1 < args.Length)
        {
            frames = int.Parse(args[index + 1]);
        }

        Start();
        Stopwatch clock = Stopwatch.StartNew();
        for (int i = 0; i < frames; i++)
        {
            StandInEngine.Step();
            int wait = (int)((i + 1) * StandInEngine.FrameTime * 1000f - clock.ElapsedMilliseconds);
            if (wait > 0)
            {
                Thread.Sleep(wait);
            }
        }
        StandInEngine.SendApplicationQuit();
        return 0;
    }

    // Boot (BeforeSceneLoad), the initialization scene's objects, then the AfterSceneLoad methods.
    public static AppInitializer Start()
    {
        // This machine reaches no outside network: the servers the game asks are the stand-ins on this machine
        // (stubs/Servers), reached through these settings; with none answering, the game runs as offline.
        NTPTime.Server = Setting("NAILSALON_NTP_SERVER", "localhost");
        NTPTime.Port = int.Parse(Setting("NAILSALON_NTP_PORT", "5123"));
        MoreAppsImageDownloader.SERVER_BASE_URL = Setting("NAILSALON_MORE_APPS_URL", "http://localhost:5081/");
        StandInEngine.Boot();

        Type flowManager = FindType("FlowManager");
        if (flowManager != null)
        {
            new GameObject("FlowManager", flowManager);
        }

        GameObject gameObject = new GameObject("AppInitializer");
        gameObject.SetActive(false);
        AppInitializer appInitializer = gameObject.AddComponent<AppInitializer>();
        ModuleInitializer[] modules = Array.ConvertAll(ModuleInitializers, CreateModuleInitializer);
        typeof(AppInitializer).GetField("m_ModuleInitializers", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(appInitializer, modules);
        gameObject.SetActive(true);

        StandInEngine.RunInitializeOnLoadMethods(RuntimeInitializeLoadType.AfterSceneLoad);
        return appInitializer;
    }

    private static string Setting(string name, string standard)
    {
        string value = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrEmpty(value) ? standard : value;
    }

    private static ModuleInitializer CreateModuleInitializer(string name)
    {
        Type type = FindType(name);
        if (type == null)
        {
            UnityEngine.Debug.LogWarning("Host: module initializer " + name + " is not in the build.");
            return null;
        }
        return (ModuleInitializer)ScriptableObject.CreateInstance(type);
    }

    private static Type FindType(string name)
    {
        return typeof(AppInitializer).Assembly.GetType(name);
    }
}
