/*
 * Turns save-file events and exceptions into string dictionaries, tags each with its event type
 * name and hands it to the debug log under the caller's log type.
 */
using System;
using System.Collections.Generic;

using TelraTia.Telemetry;

namespace TelraTia.SaveManagerModule.Telemetry
{
	public static class SaveManagerTelemetry
	{
		public enum eEventType
		{
			MISMATCHED_HASH,
			MISMATCHED_LEGACY_HASH,
			HASH_WRITE_EXCEPTION,
			SAVE_FILE_WRITE_EXCEPTION,
			HASH_READ_EXCEPTION,
			SAVE_FILE_READ_EXCEPTION,
			MODULE_UPDATE_SUCCESS,
			MODULE_UPDATE_FAILURE,
			LEGACY_LOADING_FAILURE
		}
		
		public static void SendException( string logType, InvalidSignatureException exception )
		{
			var parameters = new Dictionary<string, string>();
			
			if( exception != null ) {
				var signature = exception.Signature;
				var expectedSignature = exception.ExpectedSignature;
				// Signatures are sent as Base64, with the text "null" when absent; the event is
				// always reported as MISMATCHED_HASH.
				parameters[ "expectedSignature" ] = expectedSignature == null ? "null" : Convert.ToBase64String( expectedSignature );
				parameters[ "signature" ] = signature == null ? "null" : Convert.ToBase64String( signature );
				parameters[ "signedData" ] = exception.SignedData ?? "null";
			}
			
			SendEvent( logType, eEventType.MISMATCHED_HASH, parameters );
		}
		
		public static void SendException( string logType, eEventType eventType, Exception exception )
		{
			Dictionary<string, string> customData = new Dictionary<string, string>();
			// The full exception text, including stack trace, goes under the EXCEPTION key.
			customData.Add( "EXCEPTION", exception.ToString() );
			
			LogException( logType, exception );
			
			SendEvent( logType, eventType, customData );
		}
		
		public static void SendEvent( string logType, eEventType eventType, Dictionary<string, string> parameters = null )
		{
			if( parameters == null )
			{
				parameters = new Dictionary<string, string>();
			}
			
			// Written last, so it replaces any eventType entry passed in; the caller's dictionary
			// is changed in place.
			parameters[ "eventType" ] = eventType.ToString();
			
			EllaRix.LogDebug( logType, parameters );
		}
		
		private static void LogException( string logType, Exception exception )
		{
		}
	}
}
