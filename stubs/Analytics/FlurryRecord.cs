// Part of the Flurry stand-in (outside SDK, not available here): one call that FlurryTracking received, with a copy
// of its parameters.
using System.Collections.Generic;

public class FlurryRecord
{
    public readonly string Kind;
    public readonly string Name;
    public readonly Dictionary<string, string> Parameters;

    public FlurryRecord(string kind, string name, Dictionary<string, string> parameters)
    {
        Kind = kind;
        Name = name;
        Parameters = parameters == null ? new Dictionary<string, string>() : new Dictionary<string, string>(parameters);
    }
}
