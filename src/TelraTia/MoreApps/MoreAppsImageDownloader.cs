/*
 * Keeps a registry of remote MoreApps images keyed by app path, downloads the missing ones in a
 * coroutine and caches them on disk. AddImageRequest registers a key with a derived filename and
 * URL. DownloadImages then asks MoreAppsImageManifest for each entry's Last-Modified header to
 * choose between the disk copy and a fresh download. Fresh images are resampled to the button
 * resolution and saved through SaveImagesToDisk, which also rewrites the manifest. Other code
 * reads the results through GetImageDataForApp and GetNumberOfAvailableAppIcons.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using TelraTia.JsonUtilities;
using TelraTia.Telemetry;

namespace TelraTia.MoreApps {
    public static class MoreAppsImageDownloader{
        /// <summary>
        /// AddImageRequest appends the key directly after this value, so the value needs its
        /// trailing slash.
        /// </summary>
        public static string SERVER_BASE_URL = "https://static.example/MoreApps/"; // a setting: where the images are served
        private const string IMAGE_EXTENSION = ".png";
        private const string ROOT_DIRECTORY = "StudioMoreApps";
        private const string FILE_CREATION_TIMESTAMP_KEY = "FileCreationTimeStamp";
        private const int SECONDS_IN_HOUR = 3600;
        private const double ONE_MB_IN_BYTES = 1024 * 1024;
        private const string ERROR_KEY = "Error";
        private const string ERROR_CODE_KEY = "ErrorCode";
        private const string ERROR_FILENAME_KEY = "Filename";
        private const string DOWNLOAD_ERROR_EVENT_NAME = "MoreAppsImageDownloadFailed";
        private const string STORAGE_ERROR_EVENT_NAME = "MoreAppsImageDiskWriteFail";
        private const string STORAGE_FULL_PARAM = "DiskFull";
        
        //Button accesible outside by itself to create buttons from code
        public const string BUTTON_NAME = "button";
        public const string MASK_NAME = "mask";
        public const string OUTLINE_NAME = "outline";

        /// <summary>
        /// Cache root under Unity's temporary cache path; each key gets its own subfolder holding
        /// one image file.
        /// </summary>
        public static string BASE_PATH = Path.Combine(Application.temporaryCachePath, ROOT_DIRECTORY);

        /// <summary>
        /// Entries last for the life of the process. A key's Result moves from NONE to SUCCESS or
        /// ERROR, and only entries that are not SUCCESS are fetched again.
        /// </summary>
        private static Dictionary<string, MoreAppsImageData> m_ImagesInfo = new Dictionary<string, MoreAppsImageData>();

        public static int GetNumberOfAvailableAppIcons() {
            int availableAppIcons = 0;
            foreach (KeyValuePair<string, MoreAppsImageData> data in m_ImagesInfo)
            {
                // Filenames are only ever button.png, mask.png or outline.png, so this counts
                // loaded button images and leaves masks and outlines out.
                if (data.Value.Filename.Contains(BUTTON_NAME) && data.Value.Result == eDownloadResult.SUCCESS)
                {
                    availableAppIcons++;
                }
            }

            return availableAppIcons;
        }

        /// <summary>
        /// Coroutine which fetches every registered image that is not yet available, using the disk cache while it is still current
        /// </summary>
        /// <returns>The coroutine enumerator.</returns>
        public static IEnumerator DownloadImages(Action callback = null) {
            // Must run before FetchHTTPMetadata, which reads the manifest JSON loaded here.
            MoreAppsImageManifest.LoadDownloadedManifest();
            //Get every app folder and iterate it
            List<string> keys = new List<string>(m_ImagesInfo.Keys);
            foreach (string imageDataKey in keys)
            {
                if (m_ImagesInfo[imageDataKey].Result != eDownloadResult.SUCCESS)
                {
                    string directoryPath = Path.Combine(BASE_PATH, imageDataKey);
                    string file = Path.Combine(directoryPath, m_ImagesInfo[imageDataKey].Filename);
                    string uri = m_ImagesInfo[imageDataKey].Url;
                    // As a side effect, this sets ShouldUseCachedImages for this key, which the
                    // next check reads.
                    yield return MoreAppsImageManifest.FetchHTTPMetadata(imageDataKey);
                    //if disk cache exist use it and update status
                    if (MoreAppsImageManifest.ShouldUseCachedImages && File.Exists(file))
                    {
                        m_ImagesInfo[imageDataKey].Image = MoreAppsUtils.LoadTextureFromDisk(file);
                        m_ImagesInfo[imageDataKey].Result = eDownloadResult.SUCCESS;
                    }
                    else
                    {
                        UnityWebRequest request = UnityWebRequestTexture.GetTexture(uri);
                        yield return request.SendWebRequest();

                        while (!request.isDone)
                        {
                            yield return null;
                        }

                        bool requestHadError = request.isNetworkError;
                        // A network error, any error text, or a status that is not 2xx (for
                        // example 304 or 404) counts as a failure.
                        bool didErrorOccur = requestHadError || !string.IsNullOrEmpty(request.error) || !request.responseCode.ToString().StartsWith("2", StringComparison.Ordinal);    //Response code from 200 to 299 are considered success

                        if (!didErrorOccur)
                        {
                            byte[] results = request.downloadHandler.data;
                            // Loads the bytes into the placeholder texture made in
                            // AddImageRequest. If decoding fails, Result stays as it was and the
                            // entry is retried on the next call.
                            Texture2D texture = m_ImagesInfo[imageDataKey].Image;
                            //read received data to the texture
                            if (texture != null && texture.LoadImage(results))
                            {
                                //Clamp - edge pixels are used outside of main texture
                                texture.wrapMode = TextureWrapMode.Clamp;
                                // Replaces the decoded texture with a new one at the button
                                // resolution. Clamp is set first so that samples past the edges
                                // reuse the edge pixels.
                                texture = BicubicFiltering.SampleBicubic(texture, MoreAppsButton.GetButtonResolution());
                                m_ImagesInfo[imageDataKey].Image = texture;
                                m_ImagesInfo[imageDataKey].Result = eDownloadResult.SUCCESS;
                                // The free-space helper reports megabytes, so multiplying by
                                // 1024*1024 gives bytes that can be compared with downloadedBytes;
                                // for example, 2 MB becomes 2097152.
                                double deviceFreeSpace = Utils.GetPreciseDeviceFreeSpace() * ONE_MB_IN_BYTES;//The device free space logged in megabytes
                                if (deviceFreeSpace > request.downloadedBytes)//Make sure that free space is more allocatable data
                                {
                                    SaveImagesToDisk(m_ImagesInfo[imageDataKey], imageDataKey);
                                }
                                else
                                {
                                    // When space runs short, the image still stays in memory
                                    // marked SUCCESS. Only the disk write and the manifest update
                                    // are skipped, and a storage event is logged.
                                    Dictionary<string, string> eventData = new Dictionary<string, string>() { { ERROR_KEY, STORAGE_FULL_PARAM }, { ERROR_FILENAME_KEY, m_ImagesInfo[imageDataKey].Url } };
                                    EllaRix.LogDebug(STORAGE_ERROR_EVENT_NAME, eventData);
                                }
                            }
                        }
                        else
                        {
                            // Marking the entry ERROR keeps it eligible for another try on the
                            // next DownloadImages run.
                            m_ImagesInfo[imageDataKey].Result = eDownloadResult.ERROR;
                            Dictionary<string, string> eventData = new Dictionary<string, string>() { { ERROR_KEY, request.error }, { ERROR_CODE_KEY, request.responseCode.ToString() }, { ERROR_FILENAME_KEY, m_ImagesInfo[imageDataKey].Url } };
                            EllaRix.LogDebug(DOWNLOAD_ERROR_EVENT_NAME, eventData);
                        }
                        request.Dispose();
                        request = null;
                    }
                }
            }

            // Invoked once after every key has been tried, whatever the individual outcomes.
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Returns null for unregistered keys; SaveManifestToDisk relies on this to keep keys the
        /// registry does not hold.
        /// </summary>
        public static MoreAppsImageData GetImageDataForApp(string key)
        {
            if (m_ImagesInfo.ContainsKey(key))
            {
                return m_ImagesInfo[key];
            }
            return null;
        }

        /// <summary>
        /// For example, the key app1/mask gets the filename mask.png and the URL SERVER_BASE_URL
        /// plus app1/mask, combined with mask.png. Matching ignores case, and mask wins when a key
        /// contains both words.
        /// </summary>
        public static void AddImageRequest(string key)
        {
            //Create image request object with data
            string filename = BUTTON_NAME;
            //Set mask filename in case of found in path
            //They own know structure in the canvas, setting mask filename only when needed avoids canvas issues
            if (key.ToLower().Contains(MASK_NAME))
            {
                filename = MASK_NAME;
            }
            else if (key.ToLower().Contains(OUTLINE_NAME))
            {
                filename = OUTLINE_NAME;
            }
            //Add image extension
            filename = filename + IMAGE_EXTENSION;

            string url = Path.Combine(SERVER_BASE_URL + key, filename);

            // Registers the key with an empty ARGB32 placeholder that LoadImage fills later.
            // Calling again with an existing key keeps the first entry and drops the new object.
            MoreAppsImageData data = new MoreAppsImageData(new Texture2D(0, 0, TextureFormat.ARGB32, false), eDownloadResult.NONE, url, filename);
            if(!m_ImagesInfo.ContainsKey (key)) {
                m_ImagesInfo.Add(key, data);
            }
        }

        /// <summary>
        /// The path argument is the image key, so the file lands at BASE_PATH/key/filename, the
        /// same place DownloadImages checks before downloading.
        /// </summary>
        private static void SaveImagesToDisk(MoreAppsImageData imagedata, string path)
        {
            //Save images fetched to disk as cache
            string outputFolder = Path.Combine(BASE_PATH, path);
            Directory.CreateDirectory(outputFolder);

            // Encodes the resampled in-memory texture, not the bytes as downloaded.
            File.WriteAllBytes(Path.Combine(outputFolder, imagedata.Filename), imagedata.Image.EncodeToPNG());

            //Save time stamp to know when next fetch should be done
            SaveManager.Instance.Save(FILE_CREATION_TIMESTAMP_KEY + imagedata.Url, MoreAppsUtils.GetUnixTimestamp().ToString());

            // Also writes the manifest, which drops known keys whose entry is not SUCCESS and
            // clears ShouldUseCachedImages.
            MoreAppsImageManifest.SaveManifestToDisk();
        }
    }
}
