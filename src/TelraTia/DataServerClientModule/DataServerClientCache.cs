using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace TelraTia.DataServerClientModule
{
    public class DataServerClientCache
    {
        #region Constants
        private static readonly string DEBUG_TAG = typeof(DataServerClientCache).Name;
        private const string CACHE_FILE_EXTENSION = ".json";
        private const int MIN_REQUIRED_DISK_SPACE = 5; //MB

        #endregion
        #region Fields
        private readonly DataServerClientLocale m_Locale;
        private readonly string m_Path;
        #endregion
        #region Constructor
        public DataServerClientCache(string path, DataServerClientLocale locale)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("Path cannot be null/empty.");
            }
            m_Path = path;

            if (locale == null)
            {
                throw new ArgumentNullException("Locale cannot be null.");
            }
            m_Locale = locale;

            Create(m_Path);
        }

        #endregion
        #region Methods

        /// <summary>
        /// Destroys the cache.
        /// </summary>
        public void Delete()
        {
            try
            {
                //Delete the cached fiile.
                Directory.Delete(m_Path, true);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Returns the file path given the key.
        /// </summary>
        /// <param name="key">Key of the config.</param>
        /// <returns>File path of the config relative to the root directory.</returns>
        public string GetFilePath(string key)
        {
            string filePath = null;

            if (!string.IsNullOrEmpty(key))
            {
                string path = Path.Combine(m_Path, key);

                if (m_Locale != null)
                {
                    //Transform path to include country code.
                    string countryCode = m_Locale.CountryCode;
                    if (!string.IsNullOrEmpty(countryCode))
                    {
                        path = Path.Combine(path, countryCode);
                    }
                }

                //Set the file path, including country code.
                string fileName = Path.ChangeExtension(key, CACHE_FILE_EXTENSION);
                filePath = Path.Combine(path, fileName);
            }

            return filePath;
        }

        /// <summary>
        /// Gets the cached country codes of the given key.
        /// </summary>
        /// <param name="key">Key of the config.</param>
        /// <returns>List of country codes.</returns>
        public IList<string> GetUsedCountryCodes(string key)
        {
            IList<string> codes = new List<string>();

            IList<string> filePaths = GetAllFilePaths(key);
            if (filePaths != null)
            {
                for (int i = 0; i < filePaths.Count; i++)
                {
                    string filePath = filePaths[i];
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        FileInfo file = new FileInfo(filePath);
                        string fileName = file.Directory.Name;
                        codes.Add(fileName);
                    }
                }
            }

            return codes;
        }

        /// <summary>
        /// Reads the config from disk with the given file name.
        /// </summary>
        /// <param name="key">The key identifier of the config.</param>
        /// <returns>Config string that was read from disk.</returns>
        public string Read(string key)
        {
            string fileContent = null;

            string filePath = GetFilePath(key);
            if (File.Exists(filePath))
            {
                try
                {
                    fileContent = File.ReadAllText(filePath);
                }
                catch (Exception ex)
                {
                    string errorMessage = string.Format("Unable to read config from disk: {0}", ex);
                    LogException(new Exception(errorMessage));
                }
            }

            return fileContent ?? string.Empty;
        }

        /// <summary>
        /// Writes the config to disk using the file name.
        /// </summary>
        /// <param name="key">The key identifier of the config.</param>
        /// <param name="content">The config to save.</param>
        public void Write(string key, string content)
        {
            string filePath = GetFilePath(key);
            try
            {
                string legacyPath = GetLegacyFilePath(key);
                if (File.Exists(legacyPath))
                {
                    File.Delete(legacyPath);
                }

                string directoryPath = Path.GetDirectoryName(filePath);
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }

                File.WriteAllText(filePath, content);
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("Unable to save config to disk: {0}", ex);
                LogException(new Exception(errorMessage));
            }
        }

        /// <summary>
        /// Deletes the cached config of the given key.
        /// </summary>
        /// <param name="key">Key of the config.</param>
        public void Delete(string key)
        {
            string filePath = GetFilePath(key);
            if (string.IsNullOrEmpty(filePath))
            {
                Debug.LogErrorFormat("Unable to delete config from disk. Key: {0}", key);
                return;
            }

            try
            {
                string legacyPath = GetLegacyFilePath(key);
                if (File.Exists(legacyPath))
                {
                    File.Delete(legacyPath);
                }

                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("Unable to delete config from disk: {0}", ex);
                LogException(new Exception(errorMessage));
            }
        }

        /// <summary>
        /// Create a directory path.
        /// </summary>
        private static void Create(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (IOException)
            {
                string errorMessage = "Could not create new directory.";
                int availableDiskSpace = Utils.GetDeviceFreeSpace();

                if (availableDiskSpace < MIN_REQUIRED_DISK_SPACE)
                {
                    errorMessage = string.Format("{0} Available disk space: {1} MB.", errorMessage, availableDiskSpace);
                }

                var exception = new IOException(errorMessage);
                LogException(exception);
            }
        }

        /// <summary>
        /// Gets all the files with the extension.
        /// </summary>
        private IList<string> GetAllFilePaths(string key)
        {
            IList<string> filePaths = null;

            string path = Path.Combine(m_Path, key);
            string extension = string.Format("*{0}", CACHE_FILE_EXTENSION);
            if (Directory.Exists(path))
            {
                filePaths = Directory.GetFiles(path, extension, SearchOption.AllDirectories);
            }

            return filePaths ?? new string[0];
        }

        /// <summary>
        /// Returns the legacy file path for backwards-compatibility.
        /// </summary>
        private string GetLegacyFilePath(string key)
        {
            return Path.Combine(m_Path, key);
        }

        private static void LogException(Exception exception)
        {
            Debudge.LogException(DEBUG_TAG, exception);
        }
        #endregion
    }
}
