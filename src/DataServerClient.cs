using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using LandanoJson = TelraTia.JsonUtilities.LandanoJson;
using LandanoJsonExtensions = TelraTia.JsonUtilities.LandanoJsonExtensions;
using TelraTia;
using TelraTia.JsonUtilities;
using TelraTia.Configurations;
using TelraTia.DataServerClientModule;

public class DataServerClient : Subject
{
    public enum eRequestError
    {
        UNKNOWN = -1,
        OK,
        NO_INTERNET,
        DUPLICATE,
        INVALID,
        SERVER_ERROR,
        VERIFICATION_ERROR
    }

    public enum eDataServerCallbackMode
    {
        Single,
        Additive
    }

    private static class ResponseKeys
    {
        public const string LOCATION = "IPLocationInfo";
        public const string COUNTRY_CODE = "country_iso_code";
        public const string REGION_CODE = "subdivision_1_name";
    }

    private const string MODULE_VERSION = "dev";

    static readonly string PUBLIC_KEY = "<RSAKeyValue><Modulus>zOXjkXk+9Oq4uBaQrFyJbZ5AQfjBej7z73MsOIsyTNOooVinu/rbPLrtxzRjuVxM39i8zdAuSKMzHxvLwpiCSoRbRuIWJ3OLlrmnoaUBGCP9LH9ahiDTFQk2VAN+I6brr5540Tc7n/ArZU2+uLX8Bj0TE4gDWwL2I5Qmhh6XqE+xjicfz0/9mCElIOMMp3wirZMViaNgCmfQ/jYRJKIdUVqtS4Q4dTa0TIv/9J7DJouYVvSMXZ8LpuZg7IXdRNqyiA1Np4etkng9DhGqePQLOAEbKck+6IXntuXVGeZC+Dtu6eoIbSqkdwYo/EVzaXOWRNdTlaGuIFNJt+wR5NTQ6w==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

    const string HASH_ALGORITHM = "SHA256";
    const string DATA_SERVER_OBJECT_NAME = "DataServerClient";
    const string CLIENT_COUNTRY_CODE = "ClientCountryCode";
    const string CLIENT_REGION_CODE  = "ClientRegionCode";

    const string PRODUCT_NAME_KEY = "p";
    const string HASH_KEY = ":hash";
    const string HASH_SAME_KEY = "same";
    const string ERROR_KEY = "error";
    const string QUERY_KEY = "query";
    const string QUERY_PARAMETER_KEY = "s";

    const string REQUEST_ID_KEY = "rid";

    const float BATCH_TIME = 1f;
    const float BATCH_REQUEST_SIZE = 200;
    const float REQUEST_TIMEOUT = 10f;

    public static string DATA_SERVER_OFFLINE = "DataServerClientOffline";

    const string ANDROID_DEFAULTS_DIRECTORY             = "Defaults";

    const string DATASERVER_GOOGLEPLAY_SUFFIX    = "GooglePlay";
    const string DATASERVER_AMAZON_SUFFIX        = "Amazon";
    const string DATASERVER_SAMSUNG_SUFFIX       = "Samsung";
    const string DATASERVER_PREMIUM_SUFFIX       = "Premium";

    static DataServerClient m_Instance;
    static DataServerClientCache m_Cache;
    DataServerClient.eDataServerCallbackMode m_CallbackMode;
    bool m_IsInternetReachable = true;
    RenmeRio.OnReacheabiltyChanged m_InternetReachabilityCallback;
    string m_ServerUrl = string.Empty;
    Dictionary<string, string> m_Parameters = new Dictionary<string, string>();
    Dictionary<string, DataServerRequest> m_Requests = new Dictionary<string, DataServerRequest>();
    static DataServerClientLocale m_Locale = new DataServerClientLocale();
    static RSACryptoServiceProvider m_RSAVerifier = CreateCryptoProvider(PUBLIC_KEY);
    bool m_IsProcessingQueue;
    bool m_IsRunning = true;
    int m_WaitingForRequests;
    float m_TimeoutTime;
    private static event System.Action m_OnDataServerInitialized;
    public static event System.Action OnDataServerInitialized
    {
        add
        {
            m_OnDataServerInitialized -= value;
            m_OnDataServerInitialized += value;
        }

        remove
        {
            m_OnDataServerInitialized -= value;
        }
    }

    public string ClientCountryCode
    {
        get { return m_Locale.CountryCode; }
    }

    public string ClientRegionCode
    {
        get { return m_Locale.RegionCode; }
    }

    static DataServerClientCache Cache
    {
        get { return m_Cache ?? (m_Cache = new DataServerClientCache(CachePath, m_Locale)); }
    }

    static string CachePath
    {
        get { return System.IO.Path.Combine(Application.persistentDataPath, DATA_SERVER_OBJECT_NAME); }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        StopAllCoroutines();

        if (m_Requests != null) {
            m_Requests.Clear();
            m_Requests = null;
        }

        if (!RenmeRio.IsInstanceNull) {
            RenmeRio.Instance.UnRegisterCallback(m_InternetReachabilityCallback);
        }

        m_RSAVerifier = null;
        m_OnDataServerInitialized = null;
    }

    public void Update()
    {
        if (m_WaitingForRequests > 0 && Time.time > m_TimeoutTime) {
            HandleSendingError(DataServerClient.eRequestError.UNKNOWN, "DataServerClient: Request timeout:" + REQUEST_TIMEOUT);
        }
    }

    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    static public bool IsInstanceNull {
        get {
            return m_Instance==null;
        }
    }

    static public DataServerClient Instance {
        get {
            if (m_Instance==null) {
                GameObject dataServerGameObject = new GameObject(DATA_SERVER_OBJECT_NAME);
                m_Instance = dataServerGameObject.AddComponent<DataServerClient>();
            }
            return m_Instance;
        }
    }

    DataServerClientConfiguration m_Configuration;

    public static string GetLocalFilePath(string key) {
        string path = null;
        if (!string.IsNullOrEmpty(key)) {
            path = GetCacheFilePath (Cache, key);
            if (!string.IsNullOrEmpty(path) && !File.Exists (path)) {
                path = GetResourcesFilePath (key);
            }
        }
        return path;
    }

    public void Initialize(string productName, string language, string url = null, DataServerClient.eDataServerCallbackMode callbackMode = DataServerClient.eDataServerCallbackMode.Single) 
    {
        if (m_Configuration == null) {
            m_Configuration = DynamicConfiguration.Create<DataServerClientConfiguration>();
            m_Configuration.Updated += (obj) => { ConfigurationUpdate(); };
            m_Configuration.Load();
            ConfigurationUpdate();
        }
        if (!string.IsNullOrEmpty(url)) {
            m_ServerUrl = url;
        }

        productName += DATASERVER_GOOGLEPLAY_SUFFIX;

        if (!string.IsNullOrEmpty(UniqueProjectIdentifier.GlobalIdentifier)) {
            productName += UniqueProjectIdentifier.GlobalIdentifier;
        }

        if (!string.IsNullOrEmpty(productName)) {
            m_Parameters[PRODUCT_NAME_KEY] = productName;
        }

        m_InternetReachabilityCallback = new RenmeRio.OnReacheabiltyChanged(InternetStatusChange);
        RenmeRio.Instance.RegisterCallback(m_InternetReachabilityCallback);

        CheckConfigVersion ();

        m_IsRunning = false;

        m_CallbackMode = callbackMode;
        if (m_OnDataServerInitialized != null) {
            m_OnDataServerInitialized();
        }
    }

    public void InternetStatusChange(bool isReachable)
    {
        m_IsInternetReachable = isReachable;
        if (isReachable && !AllRequestsSent()) {
            DispatchQueuedRequests();
        }
    }

    public string GetFilePathForKey(string key, DataServerRequest.DataServerRequestCallback callback) {
        return GetFilePathForKey (key, GetResourcesFilePath (key), callback);
    }

    public string GetFilePathForKey (string key, string defaultPath, DataServerRequest.DataServerRequestCallback callback) {
        string resultPath = defaultPath;
        bool found = false;


        if (!DataServerOffline ()) {
            DataServerRequest request = new DataServerRequest ();
            request.Key = key;
            if (callback != null) {
                request.dataServerRequestCallback = callback;
            }
            request.WriteToDisk = true;

            string cachedData = Cache.Read (key);
            if (!string.IsNullOrEmpty (cachedData) && VerifyData (cachedData)) {
                JSONFile file = ScriptableObject.CreateInstance<JSONFile>();
                file.ParseFromString(cachedData);

                string hash = file.GetHash();
                if(!string.IsNullOrEmpty(hash))
                    request.Hash = hash;
    
                file = null;

                resultPath = GetCacheFilePath(Cache, key);
                found = true;
            }

            request.Send();

            if (!found && !string.IsNullOrEmpty (defaultPath)) {
                resultPath = defaultPath;
                found = true;
            }

            if (!found) {
                resultPath = null;
            }
        }

        return resultPath;
    }

    public JSONFile CachedJSONFileForKey(string key) {
        JSONFile jsonFile = ScriptableObject.CreateInstance<JSONFile>();
        
        string path = GetCacheFilePath (Cache, key);
        if (File.Exists (path)) {
            jsonFile.Initialize(path);
            return jsonFile;
        }
        
        path = GetResourcesFilePath (key);
        if (Resources.Load (path) != null) {
            jsonFile.Initialize(path);
            return jsonFile;
        }
        
        return null;
    }

    public JSONFile GetJSONFileForKey(string key, DataServerRequest.DataServerRequestCallback callback = null) {
        string defaultPathToJSON = GetResourcesFilePath(key);
        return GetJSONFileForKey(key, defaultPathToJSON, callback);
    }

    public JSONFile GetJSONFileForKey(string key, string defaultPath, DataServerRequest.DataServerRequestCallback callback = null) {
        JSONFile jsonFile = ScriptableObject.CreateInstance<JSONFile>();

        if (DataServerOffline ()) {
            DataServerRequest request = new DataServerRequest();

            jsonFile.Initialize(defaultPath);
            request.Data = jsonFile.ToJson();

            if (callback != null) {
                callback(request);
            }
        } else {
            string pathToJSON = this.GetFilePathForKey(key, defaultPath, callback);
            if (pathToJSON != null) {
                jsonFile.Initialize(pathToJSON);
            }
        }
        
        return jsonFile;
    }

    public string GetFilePathForKey(string key, string defaultPath) {
        return GetFilePathForKey (key, defaultPath, null);
    }

    public void Request(DataServerRequest request) {
        QueueRequest(request);
    }

    public bool IsGdprComplianceRequired(string key) {
        bool complianceRequired = true;
        
        string clientCountryCode = m_Locale.CountryCode;
        IList<string> countryCodes = Cache.GetUsedCountryCodes(key);
        
        if (countryCodes != null) {
            if (!countryCodes.Contains (clientCountryCode)) {
                countryCodes.Add (clientCountryCode);
            }
            
            complianceRequired = m_Locale.IsGdprComplianceRequired (countryCodes);
            complianceRequired |= clientCountryCode == "XX";
        }
        
        return complianceRequired;
    }

    public static void DeleteFromCache(string key) {
        Cache.Delete (key);
    }

    void QueueRequest(DataServerRequest request) 
    {
        if (m_Requests != null && !m_Requests.ContainsKey(request.Key)) {
            m_Requests[request.Key] = request;
        } else if (m_Requests != null && request != null && m_CallbackMode == eDataServerCallbackMode.Additive) {
            m_Requests[request.Key].dataServerRequestCallback += request.dataServerRequestCallback;
        } else {
            request.SetError(eRequestError.DUPLICATE, "DataServerClient: Duplicate Request Already in Queue: " + request.Key);
            request.RequestComplete();
        }

        if (!AllRequestsSent() && !m_IsRunning) {
            StopCoroutine(ProcessQueuedRequests());
            StartCoroutine(ProcessQueuedRequests());
        }
    }

    void RemoveCanceledRequests() 
    {
        if (m_Requests != null) {
            List<string> keysToRemove = new List<string>();
            foreach (KeyValuePair<string, DataServerRequest> kvp in m_Requests) {
                if (kvp.Value.IsCanceled) {
                    keysToRemove.Add(kvp.Key);
                }
            }
            foreach (string key in keysToRemove) {
                m_Requests.Remove(key);
            }
        }
    }

    IEnumerator ProcessQueuedRequests() 
    {
        yield return new WaitForSeconds(BATCH_TIME);

        DispatchQueuedRequests();

        if (!AllRequestsSent()) {
            StopCoroutine(ProcessQueuedRequests());
            StartCoroutine(ProcessQueuedRequests());
        }
    }

    bool AllRequestsSent()
    {
        if (m_Requests != null ) {
            foreach(KeyValuePair<string, DataServerRequest> kvp in m_Requests) {
                if (!kvp.Value.IsSent) {
                    return false;
                }
            }
        }

        return true;
    }

    void DispatchQueuedRequests() 
    {
        if (AllRequestsSent()) {
            m_IsRunning = false;
            return;
        }

        if (!m_IsInternetReachable) {
            HandleSendingError(eRequestError.NO_INTERNET, "DataServerClient: No Internet");
            StopAllCoroutines();

            m_IsRunning = false;
            return;
        }

        if (m_IsProcessingQueue) {
            return;
        }

        RemoveCanceledRequests();

        ArrayList keysToSend = new ArrayList((int)Mathf.Min(BATCH_REQUEST_SIZE, m_Requests.Count));

        foreach (DataServerRequest request in m_Requests.Values) {
            if (!request.IsSent) {
                string key = request.Key;
                if (!string.IsNullOrEmpty(request.Hash)) {
                    key += ":" + request.Hash;
                }
                keysToSend.Add(key);

                request.IsSent = true;
            }

            if (keysToSend.Count == BATCH_REQUEST_SIZE) {
                break;
            }
        }

        RequestDataForKeys(keysToSend);
    }

    string MakeParametersFromDictionary(Dictionary<string, string> parameters)
    {
        string urlParameters = string.Empty;
        int index = 0;
        foreach (KeyValuePair<string, string> parameter in parameters) {
            if (index++ > 0) {
                urlParameters += "&";
            }
            urlParameters += parameter.Key + "=" + System.Uri.EscapeDataString(parameter.Value);
        }

        return urlParameters;
    }

    string MakeJsonFromList(ArrayList keys)
    {
        return LandanoJson.jsonEncode(keys).Replace(" ", string.Empty);
    }

    void RequestDataForKeys(ArrayList keys, string requestId = null)
    {
        if (keys == null || keys.Count < 1) {
            Log ("RequestDataForKeys: Keys list is null or empty");
            return;
        }

        string serverRequestString = m_ServerUrl;

        string parameters = MakeParametersFromDictionary(m_Parameters);
        if (!string.IsNullOrEmpty(parameters)) {
            serverRequestString += "query" + "?" + parameters;
        }

        string jsonEncoded = System.Uri.EscapeDataString(MakeJsonFromList(keys));
        if (!string.IsNullOrEmpty(jsonEncoded)) {
            serverRequestString += "&" + "s" +"=" + jsonEncoded;
        }

        if (!string.IsNullOrEmpty(requestId)) {
            serverRequestString += "&" + REQUEST_ID_KEY + "=" + requestId;
        }

        if (!m_IsInternetReachable) {
            HandleSendingError(eRequestError.NO_INTERNET, "DataServerClient: No Internet");
            return;
        }

        StartCoroutine(RequestData(serverRequestString));
    }

    void HandleSendingError(eRequestError errorType, string errorMessage) {
        foreach (KeyValuePair<string, DataServerRequest> kvp in m_Requests) {
            kvp.Value.Reset();
            kvp.Value.SetError(errorType, errorMessage);
            kvp.Value.RequestComplete();
        }

        m_WaitingForRequests = 0;

        RemoveCanceledRequests();
    }

    string GetPlatform() {
#if UNITY_ANDROID
        return "google";
#else 
#if UNITY_IPHONE
        return "apple";
#else
        return "unknown";
#endif
#endif
    }

    string GetDevice() {
        return HardwareManager.Instance.HardwareDeviceType.ToString();
    }

    IEnumerator RequestData(string requestUrl)
    {
        m_WaitingForRequests++;
        m_TimeoutTime = Time.time + REQUEST_TIMEOUT;

        using (UnityEngine.Networking.UnityWebRequest request = UnityEngine.Networking.UnityWebRequest.Get(requestUrl)) {
            yield return request.SendWebRequest();

            if (m_WaitingForRequests <= 0) {
                yield break;
            }

            m_WaitingForRequests--;

            if (string.IsNullOrEmpty(request.error)) {
                ParseData(request.downloadHandler.text);
            } else {
                HandleSendingError(eRequestError.SERVER_ERROR, "DataServerClient: Recieved error response from Data Server: " + request.error);
            }
        }
    }
    
    void ParseData(string dataString)
    {
        Hashtable jsonData = LandanoJsonExtensions.hashtableFromJson(dataString);

        m_IsProcessingQueue = true;

        if (jsonData == null || LandanoJson.lastDecodeSuccessful() == false) {
            HandleSendingError(eRequestError.SERVER_ERROR, "DataServerClient: Invalid data recieved from server");
        } else {
            Hashtable locationInfo = jsonData.GetValue(ResponseKeys.LOCATION, (Hashtable)null);
            if (locationInfo != null) {
                m_Locale.CountryCode = locationInfo.GetValue(ResponseKeys.COUNTRY_CODE, m_Locale.CountryCode);
                m_Locale.RegionCode = locationInfo.GetValue(ResponseKeys.REGION_CODE, m_Locale.RegionCode);
            } else {
                m_Locale.CountryCode = jsonData.GetValue(CLIENT_COUNTRY_CODE, m_Locale.CountryCode);
            }

            ArrayList keys = KeysFromJSONData(jsonData);

            if (keys != null) {
                foreach(string key in keys) {
                    if (m_Requests.ContainsKey(key)) {
                        DataServerRequest request = m_Requests[key];
                        
                        if (jsonData[key] is string) {
                            string dataString2 = (string) jsonData[key];
                            if (!string.IsNullOrEmpty(dataString2) && dataString2 == (HASH_KEY + ":" + HASH_SAME_KEY) && Cache != null) {
                                    request.Data = Cache.Read(key);
                            } else if( !VerifyData(dataString2) ) {
                                request.SetError(eRequestError.VERIFICATION_ERROR, "DataServerClient: Could not verify data for Key: " + key);
                            } else {
                                if (request.WriteToDisk && Cache != null) {
                                    Cache.Write(key, dataString2);
                                }

                                if (request.dataServerRequestCallback != null) {
                                    request.Data = dataString2;
                                    request.SetError(eRequestError.OK, string.Empty);
                                }
                            }
                        } else {
                            Hashtable dataHashtable = (Hashtable)jsonData[key];
                            string error = RequestError(dataHashtable);
                            if(!string.IsNullOrEmpty(error)) {
                                request.SetError(eRequestError.INVALID, error);
                            }
                        }

                        request.IsGdprComplianceRequired = IsGdprComplianceRequired(key);
                        m_Requests.Remove(key);
                        request.RequestComplete();
                    }
                }
            }
        }

        m_IsProcessingQueue = false;
    }

    bool VerifyData(string requestData)
    {
        bool isVerified = false;

        string[] splitData = requestData.Split('\0');
        if (splitData.Length == 2) {
            string data = splitData[0];
            string signature = splitData[1];

            byte[] signatureBytes = System.Convert.FromBase64String(signature);
            byte[] dataBytes = Encoding.ASCII.GetBytes(data);
            
            isVerified = (m_RSAVerifier ?? (m_RSAVerifier = CreateCryptoProvider(PUBLIC_KEY))).VerifyData(dataBytes, HASH_ALGORITHM, signatureBytes);
        }

        return isVerified;
    }

    bool DoesRequestHashMatch(Hashtable jsonData)
    {
        string requestHash = RequestHash(jsonData);
        return !string.IsNullOrEmpty(requestHash) && requestHash.Equals(HASH_SAME_KEY);
    }

    string RequestHash(Hashtable jsonData)
    {
        return StringForKeyInJson (HASH_KEY, jsonData);
    }

    string RequestError(Hashtable jsonData) 
    {
        return StringForKeyInJson (ERROR_KEY, jsonData);
    }

    string StringForKeyInJson(string key, Hashtable jsonData)
    {
        string value = null;
        if (jsonData.ContainsKey(key)) {
            value = (string)jsonData[key];
        }

        return value;
    }

    ArrayList KeysFromJSONData(Hashtable jsonData)
    {
        ArrayList keys = null;
        if (jsonData.ContainsKey(QUERY_KEY)) {
            Hashtable queryHashtable = (Hashtable)jsonData[QUERY_KEY];
            if (queryHashtable.ContainsKey(QUERY_PARAMETER_KEY) ) {
                string queryParameter = queryHashtable[QUERY_PARAMETER_KEY] as string;
                if (queryParameter != null) {
                    keys = LandanoJsonExtensions.arrayListFromJson(queryParameter);
                }
            }
        }

        return keys;
    }

    string RequestIdFromJSONData(Hashtable jsonData)
    {
        if (jsonData.ContainsKey(QUERY_KEY)) {
            Hashtable queryHashtable = (Hashtable)jsonData[QUERY_KEY];
            if (queryHashtable.ContainsKey(REQUEST_ID_KEY) ) {
                return (string) queryHashtable[REQUEST_ID_KEY];
            }
        }
        return null;
    }

    #region Data Acquire Path Methods

    static string GetCacheFilePath(DataServerClientCache cache, string key) {
        string path = null;

        if (cache != null) {
            path = cache.GetFilePath(key);
        }

        return path;
    }

    public static string GetResourcesFilePath (string key) {
        return JSONFile.DefaultPathWithKey(key, true);
    }

    #endregion

    #region Config Methods

    bool DataServerOffline()
    {
        bool isOffline = PlayerPrefs.GetInt(DATA_SERVER_OFFLINE, 0) == 1;

        return isOffline;
    }

    void CheckConfigVersion()
    {
        if (m_Parameters.ContainsKey(PRODUCT_NAME_KEY) && !string.IsNullOrEmpty(m_Parameters[PRODUCT_NAME_KEY])) {
            string storedConfigVersion = PlayerPrefs.GetString("CONFIG_VERSION", null);
            if (string.IsNullOrEmpty(storedConfigVersion) || !storedConfigVersion.Equals(m_Parameters[PRODUCT_NAME_KEY] ) ) {
                if (Cache != null ) {
                    Cache.Delete();
                }
            }
            
            PlayerPrefs.SetString("CONFIG_VERSION", m_Parameters[PRODUCT_NAME_KEY]);
            PlayerPrefs.Save();
        }
    }

    #endregion

    static void Log(string message)
    {
        Debudge.Log(DATA_SERVER_OBJECT_NAME, message);
    }

    static void LogError(string message)
    {
        Debudge.LogError(DATA_SERVER_OBJECT_NAME, message);
    }

    private static RSACryptoServiceProvider CreateCryptoProvider(string publicKeyXml)
    {
        var provider = new RSACryptoServiceProvider();
        provider.FromXmlString(publicKeyXml);
        return provider;
    }

    private void ConfigurationUpdate()
    {
        m_ServerUrl = m_Configuration.ProductionURL;
    }
}
