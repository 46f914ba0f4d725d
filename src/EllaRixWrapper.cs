/*
 * Keeps an obsolete entry point working by forwarding each call unchanged to the static EllaRix
 * class, which does all filtering, dispatch and context handling. The event-object overload, the
 * context methods and the user-property methods are instance members, so their callers need an
 * EllaRixWrapper instance; the rest are static.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelraTia.Telemetry;

/// <summary>
/// The Obsolete attribute turns each use into a compiler warning that points callers to EllaRix.
/// </summary>
[Obsolete("Use TelraTia.Telemetry.EllaRix instead.")]
public class EllaRixWrapper : SingletonComponent<EllaRixWrapper>
{
    public static void LogEvent(string eventName, Dictionary<string, string> parameters = null, bool ignoreWhitelist = false)
    {
        EllaRix.LogEvent(eventName, parameters, ignoreWhitelist);
    }

    public void LogEvent(TelemetryEvent telemetryEvent, bool ignoreWhitelist = false)
    {
        EllaRix.LogEvent(telemetryEvent, ignoreWhitelist);
    }

    /// <summary>
    /// This adds a TYPE entry to the passed dictionary and sends the DEBUG event past the
    /// whitelist.
    /// </summary>
    public static void LogDebug(string typeName, Dictionary<string, string> parameters = null)
    {
        EllaRix.LogDebug(typeName, parameters);
    }

    public static void StartTimedEvent(string eventName, Dictionary<string, string> parameters = null, bool ignoreWhitelist = false)
    {
        EllaRix.StartTimedEvent(eventName, parameters, ignoreWhitelist);
    }

    public static void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null, bool ignoreWhitelist = false)
    {
        EllaRix.EndTimedEvent(eventName, parameters, ignoreWhitelist);
    }

    public static void LogError(string errorName, string message)
    {
        EllaRix.LogError(errorName, message);
    }

    public static void OnPageViewed()
    {
        EllaRix.OnPageViewed();
    }

    public static void LogPurchaseEvent(string productName, double price, string currency)
    {
        EllaRix.LogPurchaseEvent(productName, price, currency);
    }

    public static void LogIAPEvent(string productId, double price, string currency, string receipt, string transactionId)
    {
        EllaRix.LogIAPEvent(productId, price, currency, receipt, transactionId);
    }

    public void StartContext(TelemetryContext telemetryContext)
    {
        EllaRix.StartContext(telemetryContext);
    }

    /// <summary>
    /// Logs the top context's events before removing it, and does nothing when no context is open.
    /// </summary>
    public void EndContext()
    {
        EllaRix.EndContext();
    }

    public void ClearContext()
    {
        EllaRix.ClearContext();
    }

    /// <summary>
    /// Returns null and logs an error when no context has been started.
    /// </summary>
    public TelemetryContext GetCurrentContext()
    {
        return EllaRix.GetCurrentContext();
    }

    /// <summary>
    /// Joins the open context names oldest first, each followed by a dot.
    /// </summary>
    public string GetFullContext()
    {
        return EllaRix.GetFullContext();
    }

    public static string GetTelemetryEventsFilePath()
    {
        return EllaRix.GetTelemetryEventsFilePath();
    }

    public static int GetTotalEventCounts()
    {
        return EllaRix.GetTotalEventCounts();
    }

    public static int GetTotalEventCurrentSession()
    {
        return EllaRix.GetTotalEventCurrentSession();
    }

    /// <summary>
    /// This overload hands the delegate on as it is, without invoking it here.
    /// </summary>
    public void SetUserProperty(string key, Func<string> value)
    {
        EllaRix.SetUserProperty(key, value);
    }

    public void SetUserProperty(string key, string value)
    {
        EllaRix.SetUserProperty(key, value);
    }

    public void SetUserProperties(IDictionary properties)
    {
        EllaRix.SetUserProperties(properties);
    }

    public void UpdateUserProperties()
    {
        EllaRix.UpdateUserProperties();
    }
}
