/*
 * Maps player country codes to the IDs of A/B segmentation groups loaded from a dynamic
 * configuration keyed by CONFIG_FILENAME. LoadFromJsonFile turns each JSON entry with a string
 * value into a UserSegmentationGroup and replaces the stored list, which Groups exposes read-only.
 * GetGroupID looks a code up across those groups. If nothing matches, it falls back to the group
 * that lists the wildcard country before returning an empty ID.
 */
using TelraTia.Configurations;
using TelraTia.JsonUtilities;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TelraTia.UnityIAP.Analytics
{
    #region Configuration
    [Serializable]
    [CreateAssetMenu(fileName = "UserSegmentationConfiguration", menuName = "ScriptableObjects/UnityIAP/UserSegmentationConfiguration")]
    public class UserSegmentationConfiguration : SwrveDynamicConfiguration
    {
        public IList<UserSegmentationGroup> Groups { get { return (m_SegmentationGroups.AsReadOnly()); } }
        [Tooltip("The segmentation groups used when A/B testing.")]
        [SerializeField, ReadOnly]
        private List<UserSegmentationGroup> m_SegmentationGroups = new List<UserSegmentationGroup>();
        private const string CONFIG_FILENAME = "InAppPurchasingUserSegmentation";
        private const char GROUP_ID_PREFIX = '_';
        private const string WILDCARD_COUNTRY_CODE = "*";

        protected override string Key
        {
            get
            {
                return (CONFIG_FILENAME);
            }
        }

        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            if ((jsonFile != null) && (jsonFile.Values != null))
            {
                Hashtable config = jsonFile.Values;

                if (config != null)
                {
                    IList<UserSegmentationGroup> loadedGroups = LoadSegmentationGroups(config);

                    // The stored list is replaced only after parsing succeeds, so a null file or
                    // null values leave the previous groups in place.
                    if ((m_SegmentationGroups != null) && (loadedGroups != null))
                    {
                        m_SegmentationGroups.Clear();
                        m_SegmentationGroups.AddRange(loadedGroups);
                    }
                }
            }
        }

        public string GetGroupID(string countryCode)
        {
            string groupID = string.Empty;
            // Example: with groups A = [US, CA] and B = [*], "ca" resolves to A, while "FR", an
            // empty code or a null code falls through to B. With no wildcard group the result is
            // an empty string.
            UserSegmentationGroup group = GetGroupContainingCountryCode(m_SegmentationGroups, countryCode);

            // If a group was not found, check for the global (countryCode == '*') segmentation group.
            group = group ?? GetGroupContainingCountryCode(m_SegmentationGroups, WILDCARD_COUNTRY_CODE);

            if (group != null)
            {
                groupID = group.ID;
            }

            return (groupID);
        }

        private static UserSegmentationGroup GetGroupContainingCountryCode(IList<UserSegmentationGroup> groups, string countryCode)
        {
            UserSegmentationGroup result = null;

            if ((groups != null) && (string.IsNullOrEmpty(countryCode) == false))
            {
                countryCode = countryCode.ToUpper(); // Convert to upper-case to ensure that we perform a case-insensitive comparison.

                // The loop does not stop at the first hit, so when several groups list the same
                // code, the last one in list order wins.
                for (int i = 0; i < groups.Count; ++i)
                {
                    UserSegmentationGroup group = groups[i];

                    if (group != null)
                    {
                        IList<string> countries = group.Countries;

                        if ((countries != null) && countries.Contains(countryCode))
                        {
                            result = group;
                        }
                    }
                }
            }

            return (result);
        }

        private static IList<UserSegmentationGroup> LoadSegmentationGroups(Hashtable config)
        {
            List<UserSegmentationGroup> newGroups = new List<UserSegmentationGroup>();

            // Iterate over our segmentation groups; parsing their configurations.
            if (config != null)
            {
                // Hashtable enumeration order is not defined, so the order of the groups, and thus
                // which group wins a duplicated code, follows whatever order the table yields.
                foreach (DictionaryEntry entry in config)
                {
                    string id = entry.Key as string;
                    string countryList = entry.Value as string;

                    // Entries with a key or value that is not a string are skipped. Example: key
                    // "_A" with value "US,CA" becomes ID "A" with countries ["US", "CA"].
                    // TrimStart removes every leading underscore, not just one.
                    if (string.IsNullOrEmpty(id) == false && countryList != null)
                    {
                        // Remove the ID prefix character.
                        id = id.TrimStart(GROUP_ID_PREFIX);

                        // Parse the value as a list of country codes.
                        string[] countries = countryList.Split(',');

                        // Trim and upper-case each code so that lookups match regardless of spacing or case.
                        for (int c = 0; c < countries.Length; ++c)
                        {
                            countries[c] = countries[c].Trim().ToUpper();
                        }

                        // Create the UserSegmentationGroup object and add it to our list of segmentation groups.
                        UserSegmentationGroup group = new UserSegmentationGroup(id, countries);
                        newGroups.Add(group);
                    }
                }
            }

            return (newGroups);
        }
    }
    #endregion // Configuration
}
