/*
 * Every public logging call ends in a private Log or LogException overload, which captures the
 * current stack trace and hands a closure to CheckForTags. CheckForTags runs that closure to write
 * to the Unity console, then, if any listener is subscribed, splits the tag string into a list and
 * raises the event with the message and trace. Tags arrive as one string separated by spaces,
 * commas or semicolons, and overloads without tags use DEFAULT. Subscribing through the public
 * event removes the handler before adding it, so each handler is held at most once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Debudge
{
	// Private
	private const string ALL_TAGS_KEY = "DEBUDGE_ALL_TAGS";
	private const string DISABLED_TAGS_KEY = "DEBUDGE_DISABLED_TAGS";
	private const string DISPLAY_TAGS_KEY = "DEBUDGE_DISPLAY_TAGS";
	private const string DISPLAY_TIME_KEY = "DEBUDGE_DISPLAY_TIME";
	private const string DEFAULT_TAG = "DEFAULT";

	public delegate void DebudgeLog(List<string> tags, string message, string stackTrace);
	private delegate void DebugLog(object message);
	private delegate void DebugLogException(Exception exception);

	private static event DebudgeLog m_DebudgeLogger;

	public static event DebudgeLog DebudgeLogger
	{
		add
		{
			// Removing first makes a repeated subscription of the same handler do nothing extra,
			// so a listener is called once per entry.
			m_DebudgeLogger -= value;
			m_DebudgeLogger += value;
		}

		remove { m_DebudgeLogger -= value; }
	}

	public static void Log(string message) { Log(DEFAULT_TAG, message); }

	public static void Log(string tags, string message)
	{
		// The trace is taken inside this helper, so it includes the helper's own frames as well as
		// the caller's.
		Log(tags, message, Environment.StackTrace, Debug.Log);
	}

	public static void LogFormat(string tags, string format, params object[] parameters)
	{
		// string.Format throws a FormatException when the format names more parameters than were
		// given, and then nothing is logged.
		string message = string.Format(format, parameters);
		Log(tags, message, Environment.StackTrace, Debug.Log);
	}

	public static void LogError(string message) { LogError(DEFAULT_TAG, message); }

	public static void LogError(string tags, string message)
	{
		Log(tags, message, Environment.StackTrace, Debug.LogError);
	}

	public static void LogErrorFormat(string tags, string format, params object[] parameters)
	{
		string message = string.Format(format, parameters);
		Log(tags, message, Environment.StackTrace, Debug.LogError);
	}

	public static void LogWarning(string message) { LogWarning(DEFAULT_TAG, message); }

	public static void LogWarning(string tags, string message)
	{
		Log(tags, message, Environment.StackTrace, Debug.LogWarning);
	}

	public static void LogWarningFormat(string tags, string format, params object[] parameters)
	{
		string message = string.Format(format, parameters);
		Log(tags, message, Environment.StackTrace, Debug.LogWarning);
	}

	public static void LogException(string message) { LogException(DEFAULT_TAG, message, Environment.StackTrace, Debug.LogException); }

	public static void LogException(string tags, string message)
	{
		LogException(tags, message, Environment.StackTrace, Debug.LogException);
	}

	public static void LogException(Exception exception) { LogException(DEFAULT_TAG, exception); }

	public static void LogException(string tags, Exception exception)
	{
		LogException(tags, exception, Environment.StackTrace, Debug.LogException);
	}

	public static void LogExceptionFormat(string tags, string format, params object[] parameters)
	{
		string message = string.Format(format, parameters);
		// This goes through the string overload, so the text is wrapped in a new Exception before
		// Unity logs it.
		LogException(tags, message);
	}

	static void CheckForTags(ref string tags, ref string message, string stackTrace, Action methodToInvoke)
	{
		// The console write always comes before listeners are called, so a listener that throws
		// cannot stop the console entry.
		if (methodToInvoke != null)
			methodToInvoke();

		if (m_DebudgeLogger != null)
		{
			m_DebudgeLogger(Deserialize(tags), message, stackTrace);
		}
	}

	static void Log(string tags, string message, string stackTrace, DebugLog debugLog)
	{
		CheckForTags(ref tags, ref message, stackTrace, delegate()
		{
			debugLog(message);
		});
	}

	static void LogException(string tags, string message, string stackTrace, DebugLogException debugLog)
	{
		CheckForTags(ref tags, ref message, stackTrace, delegate()
		{
			Exception exception = new Exception(message);
			debugLog(exception);
		});
	}

	static void LogException(string tags, Exception exception, string stackTrace, DebugLogException debugLog)
	{
		// Listeners get only the exception's Message, and the trace passed on is the logging
		// call's, not the exception's.
		string message = exception.Message;
		CheckForTags(ref tags, ref message, stackTrace, delegate()
		{
			debugLog(exception);
		});
	}

	static string Serialize(List<string> tags)
	{
		// Each tag is trimmed, blanks are dropped and a comma follows each one, so ["A", " B ",
		// ""] becomes "A,B,".
		string result = string.Empty;

		for (int i = 0; i < tags.Count; i++)
		{
			string tag = tags[i].Trim();

			if (string.IsNullOrEmpty(tag))
				continue;

			result += tag;
			result += ",";
		}

		return result;
	}

	static List<string> Deserialize(string tags)
	{
		List<string> result = new List<string>();

		// Separators next to each other give empty pieces, which are skipped below; for example
		// "UI, Net;AI" yields ["UI", "Net", "AI"].
		string[] splittedTags = tags.Split(' ', ',', ';');
		for (int i = 0; i < splittedTags.Length; i++)
		{
			string tag = splittedTags[i].Trim();

			if (string.IsNullOrEmpty(tag))
				continue;

			result.Add(tag);
		}
		return result;
	}

	static bool Contains(List<string> tags, List<string> within)
	{
		// Returns true when any tag is in within, using exact case-sensitive matching; an empty
		// tags list gives false.
		for (int i = 0; i < tags.Count; i++)
		{
			if (within.Contains(tags[i]))
				return true;
		}
		return false;
	}
}
