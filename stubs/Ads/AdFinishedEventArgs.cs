// Stand-in for the Vungle plugin's AdFinishedEventArgs (outside SDK, not available here): what onAdFinishedEvent
// reports about a finished ad. src holds a copy of the plugin's file, left out of the build for this one.
using System;

public class AdFinishedEventArgs : EventArgs
{
    public bool WasCallToActionClicked { get; set; }
    public bool IsCompletedView { get; set; }
    public double TimeWatched { get; set; }
}
