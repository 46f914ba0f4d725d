/*
 * Holds one JSON config as a Hashtable inside a ScriptableObject. Initialize takes the file key
 * from the file name, loads the text from Unity Resources for paths under "Configs/" or from disk
 * otherwise, decodes HTML numeric character references, and parses the result into the table.
 * Typed getters read top-level entries and fall back to a default. Remote values from the Swrve
 * resource named by the file key, with an optional version suffix, can be applied in two ways.
 * UpdateFromSwrve merges them into the table through dotted and indexed key paths, while
 * JSONDataFromSwrve overlays them on a JSON copy and leaves the table untouched.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Debug = UnityEngine.Debug;
using TelraTia;
using Swrve.ResourceManager;
using Newtonsoft.Json.Linq;

namespace TelraTia.JsonUtilities
{
    public class JSONFile : ScriptableObject
    {
        /// <summary>
        /// After UpdateFromSwrve applies remote values, it appends ".SWRVE" to the hash stored
        /// under this key, so GetHash then returns something different from the local hash.
        /// </summary>
        public const string HASH_KEY = ":hash";

        private const string DEBUDGE_TAG = "JSONFile";

        /// <summary>
        /// Matches the first run of digits in a key; SetNestedValue uses it to read the index out
        /// of a segment such as "items[2]".
        /// </summary>
        private static readonly Regex m_NumberRegex = new Regex("(\\d+)");
        /// <summary>
        /// A remote string of the form "ArrayList[n]" matches this pattern and does not replace a
        /// list with comma-split entries.
        /// </summary>
        private static readonly Regex m_ArrayListEntryRegex = new Regex("ArrayList[\\[](\\d+)[\\]]");
        private static readonly Regex m_ArrayListSuffixRegex = new Regex("[\\[](\\d+)[\\]]");
        /// <summary>
        /// Paths starting with this prefix are loaded through Resources, not the file system, and
        /// DefaultPathWithKey builds its candidate paths under it.
        /// </summary>
        private const string RESOURCES_FILE_PATH = "Configs/";
        /// <summary>
        /// UpdateFromSwrve skips any file whose key contains this text.
        /// </summary>
        private const string PACK_DEFINITION_FILE_KEY = "PackDefinition";

        /// <summary>
        /// Both fields are overwritten on every ParseData call: the first holds the text as
        /// received, the second holds it after numeric character references are decoded.
        /// </summary>
        public string m_LastJsonDataBeforeParse;
        public string m_LastJsonDataAfterParse;

        string m_DataFilePath = string.Empty;
        string m_FileKey = string.Empty;
        /// <summary>
        /// Stays null until a parse or a read of Values; the getters treat null like a missing key.
        /// </summary>
        private Hashtable m_Values;

        public Hashtable Values
        {
            // The table is created lazily here only; the typed getters read m_Values directly and
            // return defaults without creating it.
            get {
                if (m_Values == null) {
                    m_Values = new Hashtable();
                }
                return m_Values;
            }
            // The given table is stored by reference, so later edits, including the Clear in
            // OnDestroy, also affect the caller's table.
            set { m_Values = value; }
        }

        public string FileKey
        {
            get { return m_FileKey; }
            set { m_FileKey = value; }
        }

        protected virtual void OnDestroy()
        {
            if (m_Values != null) {
                m_Values.Clear();
                m_Values = null;
            }
        }

        /// <summary>
        /// For key "Shop" with global identifier "abc", it first tries
        /// "Configs/Shop_GooglePlay_abc" and then "Configs/Shop", and returns null if neither
        /// resource loads.
        /// </summary>
        public static string DefaultPathWithKey(string key, bool appendPlatform = true)
        {
            string platformFormat = string.Empty;

            platformFormat = "_GooglePlay";

            if (!string.IsNullOrEmpty(UniqueProjectIdentifier.GlobalIdentifier)) {
                platformFormat = platformFormat + "_" + UniqueProjectIdentifier.GlobalIdentifier;
            }
            // When appendPlatform is false, the suffixed candidate is skipped and only the plain
            // key path is tried.
            if (appendPlatform && CheckResourcesFileExists(Path.Combine(RESOURCES_FILE_PATH, key + platformFormat))) {
                return Path.Combine(RESOURCES_FILE_PATH, key + platformFormat);
            } else if (CheckResourcesFileExists(Path.Combine(RESOURCES_FILE_PATH, key))) {
                return Path.Combine(RESOURCES_FILE_PATH, key);
            } else {
                return null;
            }
        }

        /// <summary>
        /// A null or empty path does nothing, which leaves the key, the path and the table as they
        /// were.
        /// </summary>
        public void Initialize(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath)) {
                m_DataFilePath = filePath;

                string fileName = Path.GetFileNameWithoutExtension(filePath);
                // "Configs/Shop_GooglePlay" gives the file name "Shop_GooglePlay", so the file key
                // becomes "Shop".
                string[] fileNameSplit = fileName.Split('_');
                if (fileNameSplit.Length > 0) {
                    m_FileKey = fileNameSplit[0];
                }

                // Resources paths have no extension and resolve relative to a Resources folder, so
                // they cannot go through File; every other path is read from disk.
                if (filePath.StartsWith(RESOURCES_FILE_PATH)) {
                    ParseDataFromResources();
                }
                else {
                    ParseDataFromFile();
                }
            }
        }

        public void ParseFromString(string jsonString)
        {
            // A null or empty string leaves the current table in place instead of clearing it.
            if (!string.IsNullOrEmpty(jsonString)) {
                ParseData(jsonString);
            }
        }

        public string GetStringValue(string key, string defaultValue = "")
        {
            string result = defaultValue;
            if (m_Values != null && m_Values.ContainsKey(key)) {
                // The stored value must be a string; any other type makes the cast throw
                // InvalidCastException.
                result = (string)m_Values[key];
            }
            return result;
        }

        public int GetIntValue(string key, int defaultValue = 0)
        {
            int result = defaultValue;
            if (m_Values != null && m_Values.ContainsKey(key)) {
                // Numbers must be stored as boxed doubles: unboxing a boxed int or long throws.
                // The conversion to int truncates toward zero, so 3.9 gives 3 and -3.9 gives -3.
                result = (int)(double)m_Values[key];
            }
            return result;
        }

        public float GetFloatValue(string key, float defaultValue = 0)
        {
            float result = defaultValue;
            if (m_Values != null && m_Values != null && m_Values.ContainsKey(key)) {
                // Same rule as GetIntValue: only a boxed double converts, and it is narrowed to
                // float precision.
                result = (float)(double)m_Values[key];
            }
            return result;
        }

        public bool GetBoolValue(string key, bool defaultValue = false)
        {
            bool result = defaultValue;
            if (m_Values != null && m_Values.ContainsKey(key)) {
                result = (bool)m_Values[key];
            }
            return result;
        }

        public object GetObjectValue(string key, object defaultValue = null)
        {
            object result = defaultValue;
            if (m_Values != null && m_Values.ContainsKey(key)) {
                result = m_Values[key];
            }
            return result;
        }

        public double GetDoubleValue(string key, double defaultValue = 0)
        {
            double result = defaultValue;
            if (m_Values != null && m_Values.ContainsKey(key)) {
                result = (double)m_Values[key];
            }
            return result;
        }

        public List<string> GetAllKeys()
        {
            List<string> keys = new List<string>();
            if (m_Values != null) {
                // Each key is cast to string as it is enumerated, so a non-string key would throw
                // here.
                foreach (string value in m_Values.Keys) {
                    keys.Add(value);
                }
            }
            return keys;
        }

        public bool ContainsKey(string key)
        {
            bool result = false;
            if (m_Values != null) {
                result = m_Values.ContainsKey(key);
            }
            return result;
        }

        public string ToJson(bool sortKeysAlphabetically = false)
        {
            string json = string.Empty;
            if (m_Values != null) {
                // Serialization goes through the toJson extension on Hashtable; with no table, the
                // result is an empty string.
                json = m_Values.toJson(sortKeysAlphabetically);
            }
            return json;
        }

        public string GetHash()
        {
            return GetStringValue(HASH_KEY, string.Empty);
        }

        /// <summary>
        /// Builds a JSON string of the local table with remote attribute values overlaid, without
        /// changing m_Values, and falls back to the plain local JSON whenever the remote resource
        /// cannot be used.
        /// </summary>
        public string JSONDataFromSwrve(string resourceVersion = null)
        {
            string json = string.Empty;
            SwrveSDK swrveSDK = SwrveComponent.Instance.SDK;
            if (swrveSDK != null && swrveSDK.Initialised) {
                SwrveResourceManager swrveResourceManager = swrveSDK.ResourceManager;
                if (swrveResourceManager != null) {
                    string resourceName = m_FileKey;
                    if (!string.IsNullOrEmpty(resourceVersion)) {
                        resourceName = resourceName + "_" + resourceVersion;
                    }
                    SwrveResource swrveResource = swrveResourceManager.GetResource(resourceName);
                    if (swrveResource != null) {
                        // The local table is serialized once; newJSON is the tree that gets
                        // edited, and flattenJSON supplies the keys, which are used as SelectToken
                        // paths.
                        string origJson = ToJson(false);
                        JObject newJSON = JObject.Parse(origJson);

                        Dictionary<string, object> flattenJSON = JsonConvert.FlattenJson(origJson);
                        // The keys are copied first because the loop writes back into flattenJSON.
                        List<string> originalKeys = new List<string>(flattenJSON.Keys);
                        foreach (string key in originalKeys) {
                            if (swrveResource.Attributes.ContainsKey(key)) {
                                string value = swrveResource.Attributes[key];
                                if (value != null) {
                                    JValue originalValue = newJSON.SelectToken(key) as JValue;
                                    // Only keys whose original token is a non-null primitive are
                                    // overridden, and the remote string is converted to that
                                    // token's runtime type: an original 5 stored as long, with
                                    // attribute "7", becomes 7L.
                                    if (originalValue != null && originalValue.Value != null) {
                                        flattenJSON[key] = System.Convert.ChangeType(swrveResource.Attributes[key], originalValue.Value.GetType());
                                    }
                                }
                            }
                        }

                        // Every flattened entry is written back, changed or not, by replacing the
                        // token at its path.
                        foreach (string key in flattenJSON.Keys) {
                            JToken newDataToken = JToken.FromObject(flattenJSON[key]);
                            newJSON.SelectToken(key).Replace(newDataToken);
                        }
                        json = newJSON.ToString();
                    }
                    else {
                        LogWarningFormat("Swrve '{0}' resource does not exist", resourceName);
                    }
                }
            }

            // If the SDK is not initialised, the resource manager is missing or the resource is
            // not found, json is still empty here and the local JSON is returned.
            if (string.IsNullOrEmpty(json)) {
                string localJson = ToJson(false);
                json = localJson;
            }

            return json;
        }

        /// <summary>
        /// Applies remote attribute values directly into m_Values; attribute keys are dotted paths,
        /// such as "rewards.gold", resolved by SetNestedValue.
        /// </summary>
        public void UpdateFromSwrve(string resourceVersion = null)
        {
            if (SwrveComponent.IsInstanceNull) {
                return;
            }

            // This is a substring test, so any key that contains the text, not just an exact
            // match, is skipped.
            if (m_FileKey.Contains(PACK_DEFINITION_FILE_KEY)) {
                return;
            }

            SwrveSDK swrveSDK = SwrveComponent.Instance.SDK;
            if (swrveSDK != null && swrveSDK.Initialised) {
                SwrveResourceManager swrveResourceManager = swrveSDK.ResourceManager;
                if (swrveResourceManager != null) {
                    string resourceName = m_FileKey;
                    if (!string.IsNullOrEmpty(resourceVersion)) {
                        // Key "Shop" with version "2" looks up the resource "Shop_2".
                        resourceName = resourceName + "_" + resourceVersion;
                    }

                    SwrveResource swrveResource = swrveResourceManager.GetResource(resourceName);
                    if (swrveResource != null) {
                        bool isValueUpdated = false;
                        foreach (var item in swrveResource.Attributes)
                        {
                            // The identifying attributes "uid", "name" and "item_class" are never
                            // written into the table.
                            if (!item.Key.Equals("uid") && !item.Key.Equals("name") && !item.Key.Equals("item_class"))
                            {
                                // The flag is set for every other attribute, even one whose path
                                // matches nothing in the table.
                                isValueUpdated = true;
                                SetNestedValue(item.Key, m_Values, item.Value);
                            }
                        }

                        if (isValueUpdated && m_Values != null && m_Values.ContainsKey(HASH_KEY)) {
                            string hash = m_Values[HASH_KEY] as string;
                            if (!string.IsNullOrEmpty(hash)) {
                                // A hash of "abc" becomes "abc.SWRVE"; calling this again appends
                                // a second ".SWRVE".
                                m_Values[HASH_KEY] = hash + ".SWRVE";
                            }
                        }
                    }
                    else {
                        LogWarningFormat("Swrve '{0}' resource does not exist", resourceName);
                    }
                }
            }
        }

        private void ParseDataFromResources()
        {
            // The cast yields null when the asset is missing or is not a TextAsset; that case is
            // logged and the table is left unchanged.
            TextAsset asset = Resources.Load(m_DataFilePath) as TextAsset;
            if (asset != null) {
                ParseData(asset.text);
            }
            else {
                Log("Could Load json Data File From Resources: " + m_DataFilePath);
            }
        }

        private void ParseDataFromFile()
        {
            // A missing file is logged and the existing table is kept.
            if (File.Exists(m_DataFilePath)) {
                string jsonData = File.ReadAllText(m_DataFilePath);
                ParseData(jsonData);
            }
            else {
                Debug.Log("Could not Load json Data File: " + m_DataFilePath);
            }
        }

        private void ParseData(string jsonData)
        {
            m_LastJsonDataBeforeParse = jsonData;
            if (!string.IsNullOrEmpty(jsonData)) {
                jsonData = DecodeChars(jsonData);
            }
            m_LastJsonDataAfterParse = jsonData;

            // A null parse result is replaced with an empty table, so after any ParseData call
            // m_Values is non-null.
            m_Values = jsonData.hashtableFromJson();
            if (m_Values == null) {
                m_Values = new Hashtable();
            }
        }

        private string DecodeChars(string source)
        {
            // Decimal references are decoded first. There, "&#x41;" splits into "x41;", base-10
            // conversion fails and the text is restored, so hexadecimal references survive to the
            // second pass.
            source = DecodeHtmlChars(source, false);
            source = DecodeHtmlChars(source, true);
            return source;
        }

        /// <summary>
        /// Splits the text on "&amp;#" or "&amp;#x" and turns each segment's leading number, up to
        /// the first ';', into a character. For example, "A&amp;#66;C" splits into "A" and "66;C",
        /// and rejoins as "ABC".
        /// </summary>
        private string DecodeHtmlChars(string source, bool hexadecimal)
        {
            string separator = hexadecimal ? "&#x" : "&#";
            string[] substrings = source.Split(new string[] { separator }, System.StringSplitOptions.None);
            if (substrings.Length > 1) {
                for (int i = 1; i < substrings.Length; i++) {
                    int pos = substrings[i].IndexOf(';');
                    // A segment without ';' is not a reference, so its separator is put back
                    // unchanged.
                    if (pos < 0) {
                        substrings[i] = separator + substrings[i];
                        continue;
                    }
                    string numericCharRef = substrings[i].Substring(0, pos);
                    try {
                        int unicode = System.Convert.ToInt32(numericCharRef, hexadecimal ? 16 : 10);
                        // The code is cast to a single UTF-16 char before the rest of the segment
                        // after ';' is appended.
                        substrings[i] = ((char)unicode) + substrings[i].Substring(pos + 1);
                    }
                    catch {
                        // Don't change the character if conversion failed.
                        substrings[i] = separator + substrings[i];
                    }
                }
                return string.Join("", substrings);
            }
            return source;
        }

        private static bool CheckResourcesFileExists(string path)
        {
            // Existence is tested by loading the asset, which returns null when no resource is at
            // the path.
            return Resources.Load(path) != null;
        }

        /// <summary>
        /// Splits a dotted path into a queue of segments, so "a.b[1].c" becomes "a", "b[1]" and
        /// "c", then walks the tables with the recursive overload.
        /// </summary>
        private static void SetNestedValue(string keyPath, IDictionary dictionary, object value)
        {
            if (!string.IsNullOrEmpty(keyPath)) {
                string[] keys = keyPath.Split('.');
                Queue keyQueue = new Queue(keys);
                SetNestedValue(keyQueue, dictionary, value);
            }
        }

        private static void SetNestedValue(Queue keyPath, IDictionary dictionary, object value)
        {
            if (dictionary == null ||
                keyPath == null) {
                return;
            }

            if (keyPath.Count > 0) {
                // Each call consumes one segment; the queue is shared down a single branch of the
                // recursion.
                object key = keyPath.Dequeue();
                object dicVal = null;

                // An exact key match wins; an indexed segment such as "items[2]" is tried only
                // when no key of that literal name exists.
                if (dictionary.Contains(key)) {
                    dicVal = dictionary[key];
                }
                else {
                    string keyStr = key.ToString();
                    if (m_ArrayListSuffixRegex.IsMatch(keyStr)) {
                        string arraySuffix = m_ArrayListSuffixRegex.Match(keyStr).Value;
                        string arrayIndex = m_NumberRegex.Match(keyStr).Value;

                        int entryIndex;
                        if (int.TryParse(arrayIndex, out entryIndex)) {
                            // "items[2]" strips to "items"; that list's element 2 is used only
                            // when the index is within range, otherwise dicVal stays null.
                            string realKey = keyStr.Replace(arraySuffix, string.Empty);
                            ArrayList list = dictionary[realKey] as ArrayList;
                            if (list != null && entryIndex >= 0 && entryIndex < list.Count) {
                                dicVal = list[entryIndex];
                            }
                        }
                    }
                }

                // More segments remain: descend into a nested table, or apply the rest of the path
                // to every table inside a list.
                if (keyPath.Count > 0) {
                    Hashtable subDictionary = dicVal as Hashtable;
                    if (subDictionary != null) {
                        SetNestedValue(keyPath, subDictionary, value);
                    }
                    else {

                        ArrayList entryList = dicVal as ArrayList;
                        if (entryList != null) {
                            for (int i = 0; i < entryList.Count; i++) {
                                IDictionary entryDictionary = entryList[i] as IDictionary;
                                if (entryDictionary != null) {
                                    // Each list entry gets its own copy of the remaining queue,
                                    // because Dequeue would otherwise use it up on the first
                                    // entry.
                                    SetNestedValue(new Queue(keyPath), entryDictionary, value);
                                }
                            }
                        }
                    }
                }
                else {
                    // Last segment: nothing happens when no existing value was found, so this
                    // never adds new keys; only values already in the table are replaced.
                    if (dicVal != null) {
                        var type = dicVal.GetType();
                        if (dicVal is ArrayList) {
                            string ValueString = value as string;
                            if (ValueString != null && !m_ArrayListEntryRegex.IsMatch(ValueString)) {
                                // A list is replaced wholesale by the comma-split string: "a,b,c"
                                // gives a list of three strings, whatever types the old entries
                                // had.
                                string[] split = ValueString.Split(',');
                                ArrayList list = new ArrayList(split);
                                dictionary[key] = list;
                            }

                        }
                        else if (type.IsValueType || dicVal is string) {
                            string keyStr = key.ToString();
                            // For an indexed segment, the converted value goes into the list
                            // element rather than under the key "items[2]" itself.
                            if (m_ArrayListSuffixRegex.IsMatch(keyStr)) {
                                string arraySuffix = m_ArrayListSuffixRegex.Match(keyStr).Value;
                                string arrayIndex = m_NumberRegex.Match(keyStr).Value;

                                int entryIndex;
                                if (int.TryParse(arrayIndex, out entryIndex)) {
                                    string realKey = keyStr.Replace(arraySuffix, string.Empty);
                                    IList listValue = dictionary[realKey] as IList;
                                    if (listValue != null && entryIndex >= 0 && entryIndex < listValue.Count) {
                                        try {
                                            listValue[entryIndex] = System.Convert.ChangeType(value, type);
                                        }
                                        catch (System.SystemException e) {
                                            LogWarningFormat("Unable to convert \"{0}\" to \"{1}\". {2}", value, type, e);
                                        }
                                    }
                                }
                            }
                            else {
                                try {
                                    // Convert.ChangeType parses strings with the current culture;
                                    // on failure a warning is logged and the old value stays.
                                    dictionary[key] = System.Convert.ChangeType(value, type);
                                }
                                catch (System.SystemException e) {
                                    LogWarningFormat("Unable to convert \"{0}\" to \"{1}\". {2}", value, type, e);
                                }
                            }
                        }
                        else {
                            // Nested tables and other reference types cannot be overwritten as a
                            // final segment, so they are logged and left unchanged.
                            LogWarningFormat("Type \"{0}\" is unsupported. Supported types: ArrayList, String, ValueType.", type);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// These helpers pass the fixed "JSONFile" tag to Debudge along with the message.
        /// </summary>
        private static void Log(string message)
        {
            Debudge.Log(DEBUDGE_TAG, message);
        }

        private static void LogWarning(string message)
        {
            Debudge.LogWarning(DEBUDGE_TAG, message);
        }

        private static void LogWarningFormat(string format, params object[] parameters)
        {
            Debudge.LogWarningFormat(DEBUDGE_TAG, format, parameters);
        }
    }
}
