/*
 * Maps the start, completion and skip of two intro movies, matched by exact filename, to telemetry
 * events; any other filename logs nothing. Completion and skip share one event name per movie and
 * differ only in the result parameter.
 */
using System.Collections.Generic;
using TelraTia.Telemetry;

public class NativeMoviePlayerTelemetry
{

	public NativeMoviePlayerTelemetry()
	{
	}

	// Static Methods
	public static void OnPlaybackCompleted(string filename)
	{
		if (filename == "LandanoSplashScreen")
		{
			NativeMoviePlayerTelemetry.LogTelemetryEvent("Intro.Landano_Completed", "not skipped");
		}
		else if (filename == "Intro")
		{
			NativeMoviePlayerTelemetry.LogTelemetryEvent("Intro.Game_Completed", "not skipped");
		}
	}

	public static void OnPlaybackSkipped(string filename)
	{
		if (filename == "LandanoSplashScreen")
		{
			NativeMoviePlayerTelemetry.LogTelemetryEvent("Intro.Landano_Completed", "skipped");
		}
		else if (filename == "Intro")
		{
			NativeMoviePlayerTelemetry.LogTelemetryEvent("Intro.Game_Completed", "skipped");
		}
	}

	public static void OnPlaybackStarted(string filename)
	{
		if (filename == "LandanoSplashScreen")
		{
			NativeMoviePlayerTelemetry.LogTelemetryEvent("Intro.Landano_Started", null);
		}
		else if (filename == "Intro")
		{
			NativeMoviePlayerTelemetry.LogTelemetryEvent("Intro.Game_Started", null);
		}
	}

	private static void LogTelemetryEvent(string name, string result = null)
	{
		// With a result, a one-entry dictionary keyed "result" is sent; without one, as for start
		// events, the parameters are null.
		if (result != null)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters["result"] = result;
			EllaRix.LogEvent(name, parameters, false);
		}
		else
		{
			EllaRix.LogEvent(name, null, false);
		}
	}
}
