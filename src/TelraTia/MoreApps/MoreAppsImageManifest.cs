/*
 * Tracks, per image key, the server's Last-Modified time for the copy cached on disk, stored as
 * Unix seconds in a JSON file beside the images. LoadDownloadedManifest must run first to read the
 * file. FetchHTTPMetadata then sends a HEAD request for one key and sets the shared
 * ShouldUseCachedImages flag, which MoreAppsImageDownloader reads right afterwards.
 * SaveManifestToDisk writes the table back after an image is saved. The flag is a single static
 * value, so it describes only the most recently checked key.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using TelraTia.JsonUtilities;
using TelraTia.Telemetry;


namespace TelraTia.MoreApps
{
    public static class MoreAppsImageManifest
    {
        private const string MORE_APPS_MANIFEST_FILE = "MoreAppsImageManifest.json";
        private const string HEADER_LAST_MODIFIED = "Last-Modified";
        private const string HEAD_METHOD = "HEAD";
        private const string ERROR_KEY = "Error";
        private const string ERROR_DETAILS_KEY = "ErrorDetails";
        private const string STORAGE_ERROR_EVENT_NAME = "MoreAppsImageDiskWriteFail";
        private const string STORAGE_FULL_PARAM = "DiskFull";
        /// <summary>
        /// The in-memory table receives new timestamps and is what gets written back. Comparisons
        /// instead read m_ManifestJson, which holds the values as loaded.
        /// </summary>
        private static Hashtable m_ImageManifestTable = new Hashtable();
        private static JSONFile m_ManifestJson;
        private static string m_MoreAppsImageManifestPath;
        private static bool m_ShouldUseCachedImages = false;

        public static bool ShouldUseCachedImages
        {
            get { return m_ShouldUseCachedImages; }
        }

        public static void LoadDownloadedManifest()
        {
            m_MoreAppsImageManifestPath = Path.Combine(MoreAppsImageDownloader.BASE_PATH, MORE_APPS_MANIFEST_FILE);
            try
            {
                Directory.CreateDirectory(MoreAppsImageDownloader.BASE_PATH);
                m_ManifestJson = ScriptableObject.CreateInstance<JSONFile>();
                if (!File.Exists(m_MoreAppsImageManifestPath))
                {
                    // On the first run an empty file is created and the table is left as it was.
                    File.Create(m_MoreAppsImageManifestPath).Dispose();
                }
                else
                {
                    m_ManifestJson.Initialize(m_MoreAppsImageManifestPath);
                    m_ImageManifestTable = LandanoJson.jsonDecode(m_ManifestJson.ToJson()) as Hashtable;
                    // A manifest that is not valid JSON is deleted, so the next load starts from a
                    // fresh empty file.
                    if (!m_ManifestJson.ToJson().isValidJson())
                    {
                        File.Delete(m_MoreAppsImageManifestPath);
                    }
                }
            }
            catch (IOException ex)
            {
                Dictionary<string, string> eventData = new Dictionary<string, string>() { { ERROR_KEY, STORAGE_FULL_PARAM }, { ERROR_DETAILS_KEY, ex.ToString() } };
                EllaRix.LogDebug(STORAGE_ERROR_EVENT_NAME, eventData);
            }
        }

        public static IEnumerator FetchHTTPMetadata(string imageKey)
        {
            // The key must already be registered with the downloader, because the URL comes from
            // its image data.
            string uri = MoreAppsImageDownloader.GetImageDataForApp(imageKey).Url;
            UnityWebRequest request = UnityWebRequestTexture.GetTexture(uri);
            // A HEAD request returns headers only, so the Last-Modified time is read without
            // transferring the image.
            request.method = HEAD_METHOD;
            yield return request.SendWebRequest();
            bool requestHadError = request.isNetworkError;
            bool didErrorOccur = requestHadError || !string.IsNullOrEmpty(request.error) || !request.responseCode.ToString().StartsWith("2", StringComparison.Ordinal);
            // On failure the flag is left as the previous key set it.
            if (!didErrorOccur)
            {
                // For example, a header time of 1000 s against a stored 900 s marks the cache
                // stale and records 1000; an equal or older time keeps the cached file.
                double modifiedTimeStamp = MoreAppsUtils.GetUnixTimestamp(request.GetResponseHeader(HEADER_LAST_MODIFIED));
                double currentTimeStamp = m_ManifestJson.GetDoubleValue(imageKey, 0);
                if (modifiedTimeStamp > currentTimeStamp)
                {
                    m_ShouldUseCachedImages = false;
                    if (m_ImageManifestTable.Contains(imageKey))
                    {
                        m_ImageManifestTable[imageKey] = modifiedTimeStamp;
                    }
                    else
                    {
                        m_ImageManifestTable.Add(imageKey, modifiedTimeStamp);
                    }
                }
                else
                {
                    m_ShouldUseCachedImages = true;
                }
            }
            request.Dispose();
            request = null;
        }

        public static void SaveManifestToDisk()
        {
            //Make sure array holds every string descriptor from keys in image manifest
            string[] exportedKeys = new string[m_ImageManifestTable.Keys.Count];
            m_ImageManifestTable.Keys.CopyTo(exportedKeys, 0);
            // Iterates over a copy because removing keys while enumerating a Hashtable throws.
            foreach (string exportedKey in exportedKeys)
            {
                //Don't save to manifest if download has failed, this way app will try again next time needed
                MoreAppsImageData imageData = MoreAppsImageDownloader.GetImageDataForApp(exportedKey);
                // Keys the downloader does not know (null data) are kept. Only known keys that are
                // not SUCCESS are dropped, so they are fetched again next time.
                if (imageData != null && imageData.Result != eDownloadResult.SUCCESS)
                {
                    m_ImageManifestTable.Remove(exportedKey);
                }
            }
            System.IO.File.WriteAllText(m_MoreAppsImageManifestPath, m_ImageManifestTable.toJson().jsonFormat());
            // Clearing the flag means the next key starts from false until its own HEAD request
            // succeeds.
            m_ShouldUseCachedImages = false;
        }
    }
}
