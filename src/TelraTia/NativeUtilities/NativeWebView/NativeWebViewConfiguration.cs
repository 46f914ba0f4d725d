/*
 * Holds domain whitelist and blacklist arrays for the native web view, keyed by the config name
 * "NativeWebView" and filled from JSON by LoadFromJsonFile, with Awake calling the base type's
 * Load. A list is replaced only when its key is present in the file, so a missing key keeps the
 * serialized array. Callers check HasWhitelist or HasBlacklist before reading Whitelist or
 * Blacklist, which join the array into one comma-separated string.
 */
using System.Collections;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;
using UnityEngine;

namespace TelraTia.NativeUtilities.NativeWebView
{
    public class NativeWebViewConfiguration : SwrveDynamicConfiguration
    {
        /// <summary>
        /// A CSV encoded string of blacklisted domains.
        /// </summary>
        public string Blacklist
        {
            // string.Join throws ArgumentNullException for a null array, so read this only after
            // HasBlacklist is true. For example, {"a.com","b.com"} gives "a.com,b.com".
            get { return ArrayToCSV(m_BlackList); }
        }

        public bool HasBlacklist
        {
            get { return ArrayHasContents(m_BlackList); }
        }

        /// <summary>
        /// Supplies CONFIG_FILENAME to the base configuration type through this override.
        /// </summary>
        protected override string Key
        {
            get { return CONFIG_FILENAME; }
        }

        /// <summary>
        /// A CSV encoded string of whitelisted domains.
        /// </summary>
        public string Whitelist
        {
            get { return ArrayToCSV(m_WhiteList); }
        }

        public bool HasWhitelist
        {
            get { return ArrayHasContents(m_WhiteList); }
        }

        private const string    CONFIG_FILENAME                 = "NativeWebView";
        private const string    DEBUG_TAG                       = "NativeWebViewConfiguration";
        private const string    POPULATE_LIST_MESSAGE_TEMPLATE  = "Loading NativeWebView {0} from Config.";

        [SerializeField]
        [GalvaDex]
        private string[] m_BlackList;

        [SerializeField]
        [GalvaDex]
        private string[] m_WhiteList;

        private void Awake()
        {
            Load();
        }

        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            // A null file leaves both lists as they were.
            if (jsonFile == null)
            {
                return;
            }

            Hashtable fileTable = jsonFile.Values;

            if (fileTable.ContainsKey(Keys.WHITELIST))
            {
                m_WhiteList = PopulateList(fileTable, Keys.WHITELIST, Defaults.WHITELIST);
            }

            if (fileTable.ContainsKey(Keys.BLACKLIST))
            {
                m_BlackList = PopulateList(fileTable, Keys.BLACKLIST, Defaults.BLACKLIST);
            }
        }

        private static string[] PopulateList(Hashtable table, string key, ArrayList defaultValue)
        {
            // When the stored list is null, null is returned without a log. Otherwise the
            // ArrayList is copied into a string array, and ToArray(typeof(string)) throws
            // InvalidCastException if any element is not a string.
            ArrayList whitelist = table.GetValue(key, defaultValue);

            string[] list = whitelist == null ? null : (string[]) whitelist.ToArray(typeof(string));

            if (list != null)
            {
                LogMessage(string.Format(POPULATE_LIST_MESSAGE_TEMPLATE, key));
                return list;
            }

            return list;
        }

        private static void LogMessage(string message)
        {
            Debudge.Log(DEBUG_TAG, message);
        }

        /// <summary>
        /// Initial NativeWebView Configuration Values.
        /// </summary>
        private static class Defaults
        {
            public static readonly ArrayList BLACKLIST  = new ArrayList();
            public static readonly ArrayList WHITELIST  = new ArrayList();
        }

        private static class Keys
        {
            public const string BLACKLIST   = "Blacklist";
            public const string WHITELIST   = "Whitelist";
        }

        /// <summary>
        /// Takes IList so string arrays pass in directly. Null and zero length both count as empty.
        /// </summary>
        private static bool ArrayHasContents(IList array)
        {
            return array != null && array.Count > 0;
        }

        private static string ArrayToCSV(string[] array)
        {
            return string.Join(",", array);
        }
    }
}
