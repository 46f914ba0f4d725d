using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

namespace TelraTia.NativeUtilities.Security
{
    public static class AndroidAppSecurity
    {
        #region Public Properties

        public static IList<string> InstalledBlacklistPackages => GetInstalledBlacklistPackages();
        
        public static IList<string> InstalledPackages => GetInstalledPackages();

        /// <summary>
        /// Returns if the App is genuine. Reports <c>false</c> when the genuine check is not available.
        /// </summary>
        public static bool IsGenuine => IsAppGenuine(false);

        #endregion
        
        #region Public Methods

        /// <summary>
        /// Logs the blacklisted packages and genuine status for the user as telemetry.
        /// </summary>
        public static void LogUserDetailsTelemetryEvent()
        {
            var blacklistedPackageNames = GetInstalledBlacklistPackages();
            var eventNameValues = new Dictionary<string, string>
            {
                { "blacklistedPackageNames", ToString(blacklistedPackageNames, ", ") },
                { "genuine", Application.genuine.ToString() },
                { "genuineCheckAvailable", Application.genuineCheckAvailable.ToString() },
            };
            TelraTia.Telemetry.EllaRix.LogDebug(DEBUG_TAG, eventNameValues);
        }

        /// <summary>
        /// Validates whether the app is genuine and ensures that a list of packages is not installed. 
        /// </summary>
        /// <param name="onSuccess">Callback for successful validation.</param>
        /// <param name="onFailure">Callback for validation failure.</param>
        public static void ValidateIntegrity(Action onSuccess = null, Action onFailure = null)
        {
            var blacklistedPackages = GetInstalledBlacklistPackages();
            var isSecurityVerified = IsGenuine;
            isSecurityVerified &= (blacklistedPackages != null && blacklistedPackages.Length == 0);
    
            if(isSecurityVerified)
            {
                onSuccess?.Invoke();
            }
            else
            {
                onFailure?.Invoke();
            }
        }

        #endregion

        #region General Utilities

        /// <summary>
        /// Returns the installed packages with are in the list of packages to blacklist.
        /// </summary>
        /// <returns></returns>
        private static string[] GetInstalledBlacklistPackages()
        {
            var blacklistedPackageList = new List<string>();
            var installedPackages = GetInstalledPackages();
            for (var index = 0; index < BLACKLISTED_PACKAGE_NAMES.Count; index++)
            {
                var packageName = BLACKLISTED_PACKAGE_NAMES[index];
                if (string.IsNullOrEmpty(packageName)) continue;
                var matchingInstalledPackages = GetItemsWithPrefix(installedPackages, packageName);
                if (matchingInstalledPackages == null) continue;
                blacklistedPackageList.AddRange(matchingInstalledPackages);
            }
            return blacklistedPackageList.ToArray();
        }
    
        /// <summary>
        /// Returns a list of app bundle identifiers that are installed on the device.
        /// </summary>
        /// <returns>The installed package names on the device.</returns>
        private static string[] GetInstalledPackages()
        {
            string[] installedPackages = null;
            try
            {
                using (var jc = new AndroidJavaClass(Class.NAME))
                using (var packageNamesObject = jc.CallStatic<AndroidJavaObject>(Class.MethodNames.GET_INSTALLED_PACKAGE_NAMES))
                {
                    var packageNamesRaw = packageNamesObject.GetRawObject();
                    if (packageNamesRaw.ToInt32() != 0)
                    {
                        installedPackages = AndroidJNIHelper.ConvertFromJNIArray<string[]>(packageNamesRaw);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return installedPackages;
        }

        /// <summary>
        /// Returns the list of items that have a certain prefix.
        /// </summary>
        /// <param name="items">The list items to find items with a matching prefx.</param>
        /// <param name="prefix">The prefix to check against items.</param>
        /// <returns>The items from the specified list that have a matching prefix.</returns>
        private static string[] GetItemsWithPrefix(IList<string> items, string prefix)
        {
            var itemsWithPrefix = new List<string>();
            if (items != null) 
            {
                for (var i = 0; i < items.Count; i++) 
                {
                    var item = items[i];
                    if (!string.IsNullOrEmpty(item) && item.StartsWith(prefix)) 
                    {
                        itemsWithPrefix.Add(item);
                    }
                }
            }
            return itemsWithPrefix.ToArray();
        }

        /// <summary>
        /// Extension of <c>Application.genuine</c>, but sets a default if genuine availability is not supported.
        /// </summary>
        /// <param name="defaultStatus">The default genuine status is referenced only if the check is not supported (Default: <c>false</c>).</param>
        /// <returns>Indicates whether the app is genuine.</returns>
        private static bool IsAppGenuine(bool defaultStatus)
        {
            var isGenuine = defaultStatus;
            if (Application.genuineCheckAvailable)
            {
                isGenuine = Application.genuine;
            }
            return isGenuine;
        }
        
        #endregion

        #region String Extensions

        /// <summary>
        /// Provides a simple extension to create a string from an array of strings.
        /// </summary>
        /// <param name="input">String array to join as a string.</param>
        /// <param name="delimiter">String delimiter to delineate items from the array.</param>
        /// <returns></returns>
        private static string ToString(string[] input, string delimiter = ", ")
        {
            string text = null;
            if (input != null)
            {
                if (input.Length == 0)
                {
                    text = "(empty)";
                }
                else
                {
                    text = string.Join(delimiter, input);
                }
            }
            return text ?? "null";
        }
        
        #endregion
        
        #region Constants

        /// <summary>
        /// A list of blacklisted packages. These packages are injection apps and attempt to undermine the integrity of the game.
        /// </summary>
        private static readonly IList<string> BLACKLISTED_PACKAGE_NAMES = new[]
        {
            "com.android.vending.billing.InAppBillingService.",
            "com.chelpus.lackypatch",
            "com.dimonvideo.luckypatcher",
        };

        /// <summary>
        /// The debug tag for this class.
        /// </summary>
        private static readonly string DEBUG_TAG = typeof(AndroidAppSecurity).Name;

        #endregion
        
        #region Classes and Types

        private static class Class
        {
            public static class MethodNames
            {
                public const string GET_INSTALLED_PACKAGE_NAMES = "getInstalledPackageNames";
            }

            public const string NAME = "com.NativeUtilities.Security.AndroidAppSecurity";
        }

        #endregion
    }
}
