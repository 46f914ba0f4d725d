/*
 * Each of the four levels tests its own bit in SeverityMask before it formats anything, so a level
 * that is masked off costs no string.Format. Both Exception overloads share the EXCEPTION bit; the
 * overload that takes an exception also skips null.
 */
using System;

namespace TelraTia.UnityIAP.Debugging
{
	/// <summary>
	/// The store's log, written through Debudge under the "UnityIAP" tag; SeverityMask picks the levels that are written.
	/// </summary>
	public static class Log
	{
		private const string TAG = "UnityIAP";

		[Flags]
		public enum eSeverity
		{
			NONE = 0,
			INFO = 1,
			WARNING = 2,
			ERROR = 4,
			EXCEPTION = 8,
			/// <summary>
			/// All four bits, the value 15.
			/// </summary>
			ANY = INFO | WARNING | ERROR | EXCEPTION
		}

		/// <summary>
		/// A public mutable field: NONE silences the log, and a combination such as WARNING | ERROR
		/// writes only those two levels.
		/// </summary>
		public static eSeverity SeverityMask = eSeverity.ANY;

		public static void Info(string format, params object[] args)
		{
			if (IsEnabled(eSeverity.INFO)) { Debudge.Log(TAG, Format(format, args)); }
		}

		public static void Warning(string format, params object[] args)
		{
			if (IsEnabled(eSeverity.WARNING)) { Debudge.LogWarning(TAG, Format(format, args)); }
		}

		public static void Error(string format, params object[] args)
		{
			if (IsEnabled(eSeverity.ERROR)) { Debudge.LogError(TAG, Format(format, args)); }
		}

		public static void Exception(string format, params object[] args)
		{
			if (IsEnabled(eSeverity.EXCEPTION)) { Debudge.LogException(TAG, Format(format, args)); }
		}

		public static void Exception(System.Exception exception)
		{
			if (IsEnabled(eSeverity.EXCEPTION) && exception != null) { Debudge.LogException(TAG, exception); }
		}

		private static bool IsEnabled(eSeverity severity)
		{
			// An exact test, so a combined flag passed here would need all of its bits set; every
			// caller in this class passes a single flag.
			return (SeverityMask & severity) == severity;
		}

		private static string Format(string format, object[] args)
		{
			// With no args the format comes back untouched, so a message containing literal braces
			// is logged without a FormatException.
			return (args == null || args.Length == 0) ? format : string.Format(format, args);
		}
	}
}
