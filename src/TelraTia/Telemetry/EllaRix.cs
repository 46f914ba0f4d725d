/*
 * Routes game telemetry from one static entry point to several tracking back ends, filtered by a
 * JSON-driven configuration. The static constructor runs Initialize, which detects generator-3
 * mode by reflection, subscribes to configuration updates, creates or destroys each service
 * according to its flag and reloads the saved event-name table. Every configuration update runs
 * Initialize again. LogEvent and the two timed-event methods share one pipeline: optional generic
 * tagging, recording the name, a whitelist check, untagging and dispatch, and finally an
 * interstitial call that runs whether or not the event passed. A stack of TelemetryContext objects
 * tracks nested contexts.
 */
using Landano.Advertisements;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;
using TelraTia.Telemetry.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace TelraTia.Telemetry
{
    public static class EllaRix
    {
        /// <summary>
        /// The first use of any EllaRix member triggers Initialize, so the services and the saved
        /// event table are set up before the first event is logged.
        /// </summary>
        static EllaRix()
        {
            Initialize();
        }

        /// <summary>
        /// Created and loaded once on first access. Every later read returns the same instance, and
        /// Initialize subscribes to that instance's updates.
        /// </summary>
        private static EllaRixWrapperConfiguration Configuration
        {
            get
            {
                if (m_Configuration == null)
                {
                    m_Configuration = DynamicConfiguration.Create<EllaRixWrapperConfiguration>();
                    m_Configuration.Load();
                }
                return m_Configuration;
            }
        }

        public static void LogEvent(string eventName, Dictionary<string, string> parameters = null, bool ignoreWhitelist = false)
        {
            // In generator-3 mode a name gets GENERIC_TAG unless the parameters carry a "custom"
            // key, and null parameters always get the tag. The tag stays on through SaveEventNames
            // and IsEventWhitelisted, so whitelist entries and saved names must match the tagged
            // form, such as "[generic]level_start".
            if (m_UsingTelemetryGenerator3)
            {
                string custom = string.Empty;
                if (parameters != null)
                {
                    if (!parameters.TryGetValue("custom", out custom))
                    {
                        eventName = GENERIC_TAG + eventName;
                    }
                }
                else
                {
                    eventName = GENERIC_TAG + eventName;
                }
            }

            // The name is recorded before the whitelist check, so rejected names are counted and
            // saved too.
            SaveEventNames(eventName, ignoreWhitelist);

            if (IsEventWhitelisted(eventName, ignoreWhitelist))
            {
                // The tag is removed only for events that pass the whitelist, so a rejected event
                // reaches the interstitial call still tagged.
                eventName = eventName.Replace(GENERIC_TAG, string.Empty);
                // Empty segments between dots become UNKNOWN: "shop..buy" splits into shop, an
                // empty string and buy, then joins back as "shop.UNKNOWN.buy". A name without a
                // double dot, such as ".buy", is left as it is.
                if (!String.IsNullOrEmpty(eventName) && eventName.Contains(".."))
                {
                    List<string> eventID = new List<string>(eventName.Split('.'));
                    for (int i = 0; i < eventID.Count; i++)
                    {
                        if (String.IsNullOrEmpty(eventID[i]))
                        {
                            eventID[i] = UNKNOWN;
                        }
                    }
                    eventName = String.Join(".", eventID.ToArray());
                }
                // FlurryTracking is called directly here, whatever Configuration.IsFlurryEnabled
                // says. The Swrve SDK is called only once it reports Initialised.
                FlurryTracking.Instance.LogEvent(eventName, parameters);

                if (SwrveComponent.Instance.SDK.Initialised)
                {
                    SwrveComponent.Instance.SDK.NamedEvent(eventName, parameters);
                }
            }

            // Called for every event, whitelisted or not, with the calling method's name as the
            // second argument.
            AdvertisementHelper.ShowTelemetryInterstitial(eventName, "LogEvent");
        }

        public static void LogEvent(TelemetryEvent telemetryEvent, bool ignoreWhitelist = false)
        {
            // Takes the event's name and parameter dictionary and runs them through the same
            // pipeline as the string overload.
            LogEvent(telemetryEvent.EventName, telemetryEvent.GetParameters, ignoreWhitelist);
        }

        public static void LogDebug(string typeName, Dictionary<string, string> parameters = null)
        {
            // A caller-supplied dictionary is changed: it gains a TYPE entry unless it already has
            // one, in which case the existing value wins over typeName.
            if (parameters == null)
            {
                parameters = new Dictionary<string, string>();
            }

            if (!parameters.ContainsKey(TYPE_KEY))
            {
                parameters.Add(TYPE_KEY, typeName);
            }

            // Every debug message is logged under the single name DEBUG and bypasses the
            // whitelist, so it is sent even with the default configuration, whose whitelist is on
            // but empty.
            LogEvent(DEBUG_KEY, parameters, ignoreWhitelist: true);
        }

        public static void StartTimedEvent(string eventName, Dictionary<string, string> parameters = null, bool ignoreWhitelist = false)
        {
            // Follows the same tagging, recording and whitelist rules as LogEvent. The differences
            // are that dispatch goes to TelemetryServiceManager and the double-dot cleanup is
            // skipped.
            if (m_UsingTelemetryGenerator3)
            {
                string custom = string.Empty;
                if (parameters != null)
                {
                    if (!parameters.TryGetValue("custom", out custom))
                    {
                        eventName = GENERIC_TAG + eventName;
                    }
                }
                else
                {
                    eventName = GENERIC_TAG + eventName;
                }
            }
            // Timed and plain events go into the same table, so a timed event and a plain event
            // with one name share an entry.
            SaveEventNames(eventName, ignoreWhitelist);

            if (IsEventWhitelisted(eventName, ignoreWhitelist))
            {
                eventName = eventName.Replace(GENERIC_TAG, string.Empty);
                TelemetryServiceManager.StartTimedEvent(eventName, parameters);
            }

            AdvertisementHelper.ShowTelemetryInterstitial(eventName, "StartTimedEvent");
        }

        public static void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null, bool ignoreWhitelist = false)
        {
            // The parameters should match the StartTimedEvent call in having or lacking a "custom"
            // key, so that both calls are checked against the whitelist under the same tagged
            // name.
            if (m_UsingTelemetryGenerator3)
            {
                string custom = string.Empty;
                if (parameters != null)
                {
                    if (!parameters.TryGetValue("custom", out custom))
                    {
                        eventName = GENERIC_TAG + eventName;
                    }
                }
                else
                {
                    eventName = GENERIC_TAG + eventName;
                }
            }
            SaveEventNames(eventName, ignoreWhitelist);

            if (IsEventWhitelisted(eventName, ignoreWhitelist))
            {
                eventName = eventName.Replace(GENERIC_TAG, string.Empty);
                TelemetryServiceManager.EndTimedEvent(eventName, parameters);
            }

            AdvertisementHelper.ShowTelemetryInterstitial(eventName, "EndTimedEvent");
        }

        public static void LogError(string errorName, string message)
        {
            // Errors skip the whitelist and name recording and go only to FlurryTracking.
            FlurryTracking.Instance.LogError(errorName, message);
        }

        /// <summary>
        /// Sends a page view straight to FlurryTracking, with no whitelist check or name recording.
        /// </summary>
        public static void OnPageViewed()
        {
            // Flurry
            FlurryTracking.Instance.LogPageView();
        }

        public static void LogPurchaseEvent(string productName, double price, string currency)
        {
            // One dictionary serves both events. With price 2, currency "USD" and product "gems",
            // the first event is "purchase_gems" with price "2", currency "USD" and localPrice
            // "2_USD". Adding the name key then makes the second event, "purchase", carry all four
            // entries. Both events go through the whitelist.
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["price"] = price.ToString();
            parameters["currency"] = currency;
            parameters["localPrice"] = price.ToString() + "_" + currency;
            LogEvent("purchase_" + productName, parameters);

            parameters["name"] = productName;
            LogEvent(PURCHASE_PREFIX, parameters);

            // Each of the two LogEvent calls already made the interstitial call, so a purchase
            // makes it three times, the last with the bare product name.
            AdvertisementHelper.ShowTelemetryInterstitial(productName, "LogPurchaseEvent");
        }

        /// <summary>
        /// Goes only to Swrve through LogSwrveIAPEvent, with no whitelist check, name recording or
        /// interstitial call.
        /// </summary>
        public static void LogIAPEvent(string productId, double price, string currency, string receipt, string transactionId)
        {
            // Swrve
            LogSwrveIAPEvent(productId, price, currency, receipt, transactionId);
        }

        public static void StartContext(TelemetryContext telemetryContext)
        {
            // Contexts nest: the last one started is the one GetCurrentContext returns and
            // EndContext closes.
            m_ContextStack.Push(telemetryContext);
        }

        public static void EndContext()
        {
            // The context's events are logged before it is popped, so if LogEvents throws, the
            // context stays on the stack.
            if (m_ContextStack.Count > 0)
            {
                TelemetryContext context = m_ContextStack.Peek();
                context.LogEvents();
                m_ContextStack.Pop();
            }
        }

        public static void ClearContext()
        {
            // Drops every open context without logging its events, unlike EndContext.
            m_ContextStack.Clear();
        }

        public static TelemetryContext GetCurrentContext()
        {
            if (m_ContextStack.Count == 0)
            {
                Debug.LogError("There is no context on the stack");
                return null;
            }

            return m_ContextStack.Peek();
        }

        public static string GetFullContext()
        {
            StringBuilder fullContext = new StringBuilder();
            // Stack.ToArray lists the newest context first, so walking the array backwards gives
            // oldest first. After starting A and then B, the result is "A.B.", with a trailing
            // dot. An empty stack gives an empty string.
            for (int i = m_ContextStack.Count - 1; i >= 0; i--)
            {
                TelemetryContext context = m_ContextStack.ToArray()[i];
                fullContext.AppendFormat("{0}.", context.ContextName);
            }
            return fullContext.ToString();
        }

        public static string GetTelemetryEventsFilePath()
        {
            // The file lives directly under Application.persistentDataPath, joined with the
            // platform's directory separator.
            return Application.persistentDataPath + SLASH + ALL_EVENTS_FILE_NAME;
        }

        public static int GetTotalEventCounts()
        {
            // Counts the distinct names in the saved table. This includes names loaded from
            // earlier sessions, and the table grows only while collection is enabled.
            return m_TelemetryEventNames.Count;
        }

        public static int GetTotalEventCurrentSession()
        {
            // Counts the distinct names logged since startup, whether or not collection is
            // enabled.
            return m_TelemetryEventCurrentSession.Count;
        }

        public static void SetUserProperty(string key, Func<string> value)
        {
            TelemetryServiceManager.SetUserProperty(key, value);
        }

        public static void SetUserProperty(string key, string value)
        {
            TelemetryServiceManager.SetUserProperty(key, value);
        }

        public static void SetUserProperties(IDictionary properties)
        {
            TelemetryServiceManager.SetUserProperties(properties);
        }

        public static void UpdateUserProperties()
        {
            TelemetryServiceManager.UpdateUserProperties();
        }

        /// <summary>
        /// Each service is created when its flag is on and destroyed when it is off, so a rerun
        /// after a configuration update switches the services to match. The Mixpanel and Swrve
        /// services also take the debug and logging flags.
        /// </summary>
        private static void InitializeServices(string saveManagerKey)
        {
            // Load Flurry service.
            if (Configuration.IsFlurryEnabled)
            {
                TelemetryServiceManager.CreateService<FlurryTelemetryService>(saveManagerKey);
            }
            else
            {
                TelemetryServiceManager.DestroyService<FlurryTelemetryService>();
            }

            // Load Mixpanel service.
            if (Configuration.IsMixpanelEnabled)
            {
                MixpanelTelemetryService mixpanelService = TelemetryServiceManager.CreateService<MixpanelTelemetryService>(saveManagerKey);
                mixpanelService.IsDebugEnabled = Configuration.IsServiceDebuggingEnabled;
                mixpanelService.IsLoggingEnabled = Configuration.IsServiceLoggingEnabled;
            }
            else
            {
                TelemetryServiceManager.DestroyService<MixpanelTelemetryService>();
            }

            // Load Swrve service.
            if (Configuration.IsSwrveEnabled)
            {
                SwrveTelemetryService swrveService = TelemetryServiceManager.CreateService<SwrveTelemetryService>(saveManagerKey);
                swrveService.IsDebugEnabled = Configuration.IsServiceDebuggingEnabled;
                swrveService.IsLoggingEnabled = Configuration.IsServiceLoggingEnabled;
            }
            else
            {
                TelemetryServiceManager.DestroyService<SwrveTelemetryService>();
            }
        }

        /// <summary>
        /// Load all event names collected so far in previous sessions.
        /// </summary>
        private static void LoadLoggedEvents()
        {
            // If there is no file, the table stays as it is.
            if (!File.Exists(GetTelemetryEventsFilePath()))
            {
                return;
            }

            // On each rerun of Initialize, this rereads the file and replaces the whole table when
            // decoding yields a Hashtable; a null result keeps the current table.
            Hashtable loaded = (Hashtable)LandanoJson.jsonDecode(File.ReadAllText(GetTelemetryEventsFilePath()));
            if (loaded != null)
            {
                m_TelemetryEventNames = loaded;
            }
        }

        /// <summary>
        /// Check whether an event is whitelisted.
        /// </summary>
        private static bool IsEventWhitelisted(string eventName, bool ignoreWhitelist = false)
        {
            // Matches the exact, possibly tagged name. With the default configuration the
            // whitelist is on and empty, so only calls that ignore it get through.
            return ignoreWhitelist || !Configuration.IsWhitelistEnabled || Configuration.EventsWhitelist.Contains(eventName);
        }

        /// <summary>
        /// Matches by substring, unlike the event whitelist: with the keyword "level", both
        /// "level_start" and "sublevel" pass. A disabled keyword whitelist lets every name through.
        /// </summary>
        private static bool IsAppsFlyerEventWhitelisted(string eventName)
        {
            bool isKeywordFound = false;
            foreach (string key in Configuration.AppsFlyerWhitelistedKeywords)
            {
                if (eventName.Contains(key))
                {
                    isKeywordFound = true;
                    break;
                }
            }

            //returns true if whitelist is off, or it contains the whitelisted events
            return !Configuration.IsAppsFlyerWhitelistEnabled || isKeywordFound;
        }

        private static void Initialize()
        {
            TelemetryLocationInfo.Initialize();

            // Generator-3 mode turns on when the global Telemetry type has a public field named
            // GeneratorVersion3. Nothing here ever sets the flag back to false.
            Type telemetryType = typeof(global::Telemetry);
            var telemetryData = telemetryType.GetField("GeneratorVersion3");
            if (telemetryData != null)
            {
                m_UsingTelemetryGenerator3 = true;
            }

            // Unsubscribing first keeps exactly one handler, because the handler itself calls this
            // method on every update.
            Configuration.Updated -= OnConfigurationUpdated;
            Configuration.Updated += OnConfigurationUpdated;
            // OBJECT_NAME is passed as the save key to every service created.
            InitializeServices(OBJECT_NAME);

            LoadLoggedEvents();
        }

        private static void OnConfigurationUpdated(DynamicConfiguration configuration)
        {
            Initialize();
        }

        /// <summary>
        /// Save the event name and its whitelisted state when collection is enabled.
        /// </summary>
        private static void SaveEventNames(string eventName, bool ignoreWhitelist)
        {
            // The session set gets every call, and the disk table gets a call only when collection
            // is on.
            m_TelemetryEventCurrentSession.Add(eventName);
            if (Configuration.IsEventNameCollectionEnabled)
            {
                if (!m_TelemetryEventNames.ContainsKey(eventName))
                {
                    // The stored value reflects the latest call: 1 when that call ignored the
                    // whitelist, otherwise 0. A name logged first with ignoreWhitelist and then
                    // without it ends as 0.
                    m_TelemetryEventNames.Add(eventName, ignoreWhitelist ? 1 : 0);
                }
                else
                {
                    m_TelemetryEventNames[eventName] = ignoreWhitelist ? 1 : 0;
                }

                // While collection is on, the whole table is encoded and written on every logged
                // event, overwriting the file each time.
                string encoded = LandanoJson.jsonEncode(m_TelemetryEventNames, true, false);
                File.WriteAllText(GetTelemetryEventsFilePath(), encoded);
            }
        }

        private static void LogSwrveIAPEvent(string productId, double price, string currency, string receipt, string transactionId)
        {
            // Purchases are not reported until the Swrve SDK reports Initialised, and nothing here
            // queues them. They are reported through IapGooglePlay.
            if (SwrveComponent.Instance.SDK.Initialised)
            {
                SwrveComponent.Instance.SDK.IapGooglePlay(productId, price, currency, receipt, transactionId);
            }
        }

        private const string ALL_EVENTS_FILE_NAME = @"TelemetryEvents.json";
        private const string DEBUG_KEY = @"DEBUG";
        private const string GENERIC_TAG = @"[generic]";
        private const string OBJECT_NAME = @"EllaRixWrapper";
        private const string PURCHASE_PREFIX = @"purchase";
        private const string TYPE_KEY = @"TYPE";
        private const string UNKNOWN = @"UNKNOWN";
        private static readonly char SLASH = Path.DirectorySeparatorChar;

        /// <summary>
        /// Maps each recorded, possibly tagged event name to 1 or 0, according to the
        /// ignoreWhitelist value of its latest logging. LoadLoggedEvents can replace the whole
        /// table.
        /// </summary>
        public static Hashtable m_TelemetryEventNames = new Hashtable();       //total names of all events collected so far

        private static EllaRixWrapperConfiguration m_Configuration;
        private static HashSet<string> m_TelemetryEventCurrentSession = new HashSet<string>();        //event names collected in the current session
        private static bool m_UsingTelemetryGenerator3 = false;                 // use telemetry generator 3
        /// <summary>
        /// Holds the open contexts, newest on top, and is shared by every context method.
        /// </summary>
        private static Stack<TelemetryContext> m_ContextStack = new Stack<TelemetryContext>();
    }

    /// <summary>
    /// Reads the configuration from the JSON section keyed "Telemetry", passing the matching
    /// Defaults entry with each key read.
    /// </summary>
    public class EllaRixWrapperConfiguration : SwrveDynamicConfiguration
    {
        public static class Defaults
        {
            public static readonly ArrayList EVENTS_WHITELIST = new ArrayList();
            public static readonly ArrayList APPS_FLYER_WHITELIST_KEYWORDS = new ArrayList();
            public const bool ENABLE_CONSOLE = false;
            public const bool ENABLE_EVENT_COLLECTION = false;
            public const bool ENABLE_FLURRY = true;
            public const bool ENABLE_MIXPANEL = false;
            public const bool ENABLE_SERVICE_DEBUGGING = false;
            public const bool ENABLE_SERVICE_LOGGING = false;
            public const bool ENABLE_SWRVE = false;
            public const bool ENABLE_WHITELIST = true;
            public const string APP_NAME_LOCALIZATION_KEY = "APP_TITLE";
            public const string EMAIL_RECIPIENT = "telemetry_recipient@studio.example";
            public const bool ENABLE_APPS_FLYER_WHITELIST = true;
        }

        public static class Keys
        {
            public const string ENABLE_CONSOLE = "ShowConsoleWindow";
            public const string ENABLE_EVENT_COLLECTION = "EnableEventNameCollection";
            public const string ENABLE_FLURRY = "EnableFlurryService";
            public const string ENABLE_MIXPANEL = "EnableMixpanelService";
            public const string ENABLE_SERVICE_DEBUGGING = "EnableServiceDebug";
            public const string ENABLE_SERVICE_LOGGING = "EnableServiceLogging";
            public const string ENABLE_SWRVE = "EnableSwrveService";
            public const string ENABLE_WHITELIST = "UseTelemetryWhitelist";
            public const string APP_NAME_LOCALIZATION_KEY = "AppTitleLocalizationKey";
            public const string EMAIL_RECIPIENT = "EmailRecipient";
            public const string EVENTS_WHITELIST = "WhitelistedEvents";
            public const string ENABLE_APPS_FLYER_WHITELIST = "UseTelemetryAppsFlyerWhitelist";
            public const string APPS_FLYER_WHITELIST_KEYWORDS = "AppsFlyerWhitelistedKeywords";
        }

        public HashSet<string> EventsWhitelist
        {
            get { return m_EventsWhitelist; }
        }

        public HashSet<string> AppsFlyerWhitelistedKeywords
        {
            get { return m_AppsFlyerWhitelistedKeywords; }
        }

        /// <summary>
        /// Check if console is enabled.
        /// </summary>
        public bool IsConsoleEnabled { get; private set; }

        /// <summary>
        /// Check if event name collection is enabled.
        /// </summary>
        public bool IsEventNameCollectionEnabled { get; private set; }

        

        /// <summary>
        /// Check if Flurry service is enabled.
        /// </summary>
        public bool IsFlurryEnabled { get; private set; }

        /// <summary>
        /// Check if Mixpanel service is enabled.
        /// </summary>
        public bool IsMixpanelEnabled { get; private set; }

        /// <summary>
        /// Check if service debugging is enabled.
        /// </summary>
        public bool IsServiceDebuggingEnabled { get; private set; }

        /// <summary>
        /// Check if service logging is enabled.
        /// </summary>
        public bool IsServiceLoggingEnabled { get; private set; }

        /// <summary>
        /// Check if Swrve service is enabled.
        /// </summary>
        public bool IsSwrveEnabled { get; private set; }

        /// <summary>
        /// Check if whitelist is enabled.
        /// </summary>
        public bool IsWhitelistEnabled { get; private set; }


        /// <summary>
        /// Check if whitelist for appsflyer is enabled.
        /// </summary>
        public bool IsAppsFlyerWhitelistEnabled { get; private set; }

        /// <summary>
        /// Localization key for the application title (human-readable name of game).
        /// </summary>
        public string AppNameLocalizationKey { get; private set; }

        /// <summary>
        /// The primary recipient of telemetry events.
        /// </summary>
        public string EmailRecipient { get; private set; }

        protected override string Key
        {
            get { return @"Telemetry"; }
        }

        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            // A null file leaves every property and both whitelists as they were.
            if (jsonFile != null)
            {
                this.IsConsoleEnabled = jsonFile.GetBoolValue(EllaRixWrapperConfiguration.Keys.ENABLE_CONSOLE, EllaRixWrapperConfiguration.Defaults.ENABLE_CONSOLE);
                this.IsEventNameCollectionEnabled = jsonFile.GetBoolValue(EllaRixWrapperConfiguration.Keys.ENABLE_EVENT_COLLECTION, EllaRixWrapperConfiguration.Defaults.ENABLE_EVENT_COLLECTION);
                this.IsFlurryEnabled = jsonFile.GetBoolValue(EllaRixWrapperConfiguration.Keys.ENABLE_FLURRY, EllaRixWrapperConfiguration.Defaults.ENABLE_FLURRY);
                this.IsMixpanelEnabled = jsonFile.GetBoolValue(EllaRixWrapperConfiguration.Keys.ENABLE_MIXPANEL, EllaRixWrapperConfiguration.Defaults.ENABLE_MIXPANEL);
                this.IsServiceDebuggingEnabled = jsonFile.GetBoolValue(EllaRixWrapperConfiguration.Keys.ENABLE_SERVICE_DEBUGGING, EllaRixWrapperConfiguration.Defaults.ENABLE_SERVICE_DEBUGGING);
                this.IsServiceLoggingEnabled = jsonFile.GetBoolValue(EllaRixWrapperConfiguration.Keys.ENABLE_SERVICE_LOGGING, EllaRixWrapperConfiguration.Defaults.ENABLE_SERVICE_LOGGING);
                this.IsSwrveEnabled = jsonFile.GetBoolValue(EllaRixWrapperConfiguration.Keys.ENABLE_SWRVE, EllaRixWrapperConfiguration.Defaults.ENABLE_SWRVE);
                this.IsWhitelistEnabled = jsonFile.GetBoolValue(EllaRixWrapperConfiguration.Keys.ENABLE_WHITELIST, EllaRixWrapperConfiguration.Defaults.ENABLE_WHITELIST);
                this.IsAppsFlyerWhitelistEnabled = jsonFile.GetBoolValue(EllaRixWrapperConfiguration.Keys.ENABLE_APPS_FLYER_WHITELIST, EllaRixWrapperConfiguration.Defaults.ENABLE_APPS_FLYER_WHITELIST);
                this.AppNameLocalizationKey = jsonFile.GetStringValue(EllaRixWrapperConfiguration.Keys.APP_NAME_LOCALIZATION_KEY, EllaRixWrapperConfiguration.Defaults.APP_NAME_LOCALIZATION_KEY);
                this.EmailRecipient = jsonFile.GetStringValue(EllaRixWrapperConfiguration.Keys.EMAIL_RECIPIENT, EllaRixWrapperConfiguration.Defaults.EMAIL_RECIPIENT);
                
                
                // A value that is not an ArrayList becomes null through the as cast, and
                // SetWhitelist then leaves the set empty.
                ArrayList eventWhitelist = jsonFile.GetObjectValue(EllaRixWrapperConfiguration.Keys.EVENTS_WHITELIST, EllaRixWrapperConfiguration.Defaults.EVENTS_WHITELIST) as ArrayList;
                this.SetWhitelist(m_EventsWhitelist, eventWhitelist);

                ArrayList appsFlyerWhitelist = jsonFile.GetObjectValue(EllaRixWrapperConfiguration.Keys.APPS_FLYER_WHITELIST_KEYWORDS, EllaRixWrapperConfiguration.Defaults.APPS_FLYER_WHITELIST_KEYWORDS) as ArrayList;
                this.SetWhitelist(m_AppsFlyerWhitelistedKeywords, appsFlyerWhitelist);
            }
        }

        private void SetWhitelist(HashSet<string> whiteList, ArrayList contentNames)
        {
            // Clearing first makes each load replace the list rather than add to it. Null and
            // empty entries are skipped and the rest are trimmed, so " level_start " and
            // "level_start" collapse into one entry.
            whiteList.Clear();
            if (contentNames != null)
            {
                // The foreach casts each element to string, so a non-string entry throws
                // InvalidCastException.
                foreach (string content in contentNames)
                {
                    if (!string.IsNullOrEmpty(content))
                    {
                        string trimmed = content.Trim();
                        whiteList.Add(trimmed);
                    }
                }
            }
        }

        /// <summary>
        /// These are readonly sets that SetWhitelist refills in place, so references obtained
        /// through the properties see each reload.
        /// </summary>
        private readonly HashSet<string> m_EventsWhitelist = new HashSet<string>();
        private readonly HashSet<string> m_AppsFlyerWhitelistedKeywords = new HashSet<string>();
    }
}
