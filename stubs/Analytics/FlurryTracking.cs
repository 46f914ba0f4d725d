// Stand-in for the Flurry analytics plugin's FlurryTracking (outside SDK, not available here): it keeps what it is
// given (events, timed events, errors, page views) so that a test can read it back, and never throws.
using System.Collections.Generic;

public class FlurryTracking
{
    private static FlurryTracking s_Instance;

    public static FlurryTracking Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new FlurryTracking();
            }
            return s_Instance;
        }
    }

    // Every call, in order: kind ("Event", "StartTimedEvent", "EndTimedEvent", "Error", "PageView"), name, parameters.
    public readonly List<FlurryRecord> Records = new List<FlurryRecord>();

    public void LogEvent(string eventName, Dictionary<string, string> parameters = null)
    {
        Record("Event", eventName, parameters);
    }

    public void StartTimedEvent(string eventName, Dictionary<string, string> parameters = null)
    {
        Record("StartTimedEvent", eventName, parameters);
    }

    public void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null)
    {
        Record("EndTimedEvent", eventName, parameters);
    }

    public void LogError(string errorName, string message)
    {
        Record("Error", errorName, new Dictionary<string, string> { { "message", message } });
    }

    public void LogPageView()
    {
        Record("PageView", null, null);
    }

    private void Record(string kind, string name, Dictionary<string, string> parameters)
    {
        Records.Add(new FlurryRecord(kind, name, parameters));
    }
}
