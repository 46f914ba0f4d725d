/*
 * Describes one ad placement as a mutable struct, AdEntry, that can be turned into a Hashtable or
 * an ordered key/value list and rebuilt from a Hashtable under the same key names. FromHashtable
 * starts from the Empty defaults and overwrites only the keys the table holds, so partial tables
 * still give a usable entry. CheckRequiredKeys gates an entry on values already stored through
 * SaveManager. It tries to match each required value as a string, a bool, an int and then a float
 * before it fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Landano.Advertisements
{
    public class AdConfig
    {
        /// <summary>
        /// Kinds of advertisement; AdEntry keeps its kind as a string, so the names of these
        /// members are the values that Type holds.
        /// </summary>
        public enum AdType
        {
            None,
            Interstitial,
            Video,
            Banner,
            Reward,
        }

        public struct AdEntry
        {
            /// <summary>
            /// Defaults that FromHashtable builds on: disabled, "Interstitial", age gate on, and an
            /// unpaid frequency of 1. RequiredKeys is one shared Hashtable instance, so every entry
            /// copied from Empty without its own RequiredKeys points at that same table, and
            /// changes to it reach all of them.
            /// </summary>
            public static readonly AdEntry Empty = new AdEntry()
            {
                LocationPrefix = String.Empty,
                Location = "Default",
                Id = String.Empty,
                Type = AdType.Interstitial.ToString(),
                Orientation = 0,
                Priority = 0,
                Enabled = false,
                UseAgeGate = true,
                ShowCloseButton = true,
                CloseAutomatically = true,
                IsWhiteListed = false,
                PaidFrequency = 0,
                UnpaidFrequency = 1,
                SecondsBetweenInterstitials = 0,
                RequiredKeys = new Hashtable(),
            };

            public string LocationPrefix;
            public string Location;
            public string Id;
            public string Type;
            public int Orientation;
            public int Priority;
            public bool UseAgeGate;
            public bool ShowCloseButton;
            public bool CloseAutomatically;
            public bool IsWhiteListed;
            public int PaidFrequency;
            public int UnpaidFrequency;
            public int SecondsBetweenInterstitials;
            public bool Enabled;
            public Hashtable RequiredKeys;

            /// <summary>
            /// Uses the same 15 key names that FromHashtable reads, so
            /// FromHashtable(entry.ToHashtable()) rebuilds the entry. RequiredKeys is stored by
            /// reference, not copied.
            /// </summary>
            public Hashtable ToHashtable()
            {
                return new Hashtable {
                    { "Enabled", Enabled },
                    { "Id", Id },
                    { "Orientation", Orientation },
                    { "Type", Type },
                    { "LocationPrefix", LocationPrefix },
                    { "Location", Location },
                    { "Priority", Priority },
                    { "UseAgeGate", UseAgeGate },
                    { "IsWhiteListed", IsWhiteListed },
                    { "PaidFrequency", PaidFrequency },
                    { "UnpaidFrequency", UnpaidFrequency },
                    { "SecondsBetweenInterstitials", SecondsBetweenInterstitials },
                    { "ShowCloseButton", ShowCloseButton },
                    { "CloseAutomatically", CloseAutomatically },
                    { "RequiredKeys", RequiredKeys }
                };
            }

            /// <summary>
            /// Holds the same 15 keys as ToHashtable but in a fixed order, for callers that need a
            /// stable sequence; a Hashtable gives no order.
            /// </summary>
            public List<KeyValuePair<string, object>> ToList()
            {
                List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>();
                list.Add(new KeyValuePair<string, object>("Enabled", Enabled));
                list.Add(new KeyValuePair<string, object>("LocationPrefix", LocationPrefix));
                list.Add(new KeyValuePair<string, object>("Location", Location));
                list.Add(new KeyValuePair<string, object>("Id", Id));
                list.Add(new KeyValuePair<string, object>("Orientation", Orientation));
                list.Add(new KeyValuePair<string, object>("Type", Type));
                list.Add(new KeyValuePair<string, object>("UseAgeGate", UseAgeGate));
                list.Add(new KeyValuePair<string, object>("IsWhiteListed", IsWhiteListed));
                list.Add(new KeyValuePair<string, object>("UnpaidFrequency", UnpaidFrequency));
                list.Add(new KeyValuePair<string, object>("PaidFrequency", PaidFrequency));
                list.Add(new KeyValuePair<string, object>("SecondsBetweenInterstitials", SecondsBetweenInterstitials));
                list.Add(new KeyValuePair<string, object>("ShowCloseButton", ShowCloseButton));
                list.Add(new KeyValuePair<string, object>("CloseAutomatically", CloseAutomatically));
                list.Add(new KeyValuePair<string, object>("Priority", Priority));
                list.Add(new KeyValuePair<string, object>("RequiredKeys", RequiredKeys));
                return list;
            }

            /// <summary>
            /// A null table gives Empty unchanged. Example: a table holding only "Id" = "x" and
            /// "Priority" = 3L gives Id "x", Priority 3, Location "Default", Enabled false and
            /// UnpaidFrequency 1.
            /// </summary>
            public static AdEntry FromHashtable(Hashtable table)
            {
                AdEntry entry = Empty;

                if (table != null)
                {
                    if (table.Contains("Enabled"))
                        entry.Enabled = (bool)table["Enabled"];
                    if (table.Contains("Id"))
                        entry.Id = table["Id"] as string;
                    if (table.Contains("Orientation"))
                        entry.Orientation = Convert.ToInt32(table["Orientation"]);
                    if (table.Contains("Type"))
                        entry.Type = table["Type"] as string;
                    if (table.Contains("LocationPrefix"))
                        entry.LocationPrefix = table["LocationPrefix"] as string;
                    if (table.Contains("Location"))
                        entry.Location = table["Location"] as string;
                    if (table.Contains("Priority"))
                        entry.Priority = Convert.ToInt32(table["Priority"]);
                    if (table.Contains("UseAgeGate"))
                        entry.UseAgeGate = (bool)table["UseAgeGate"];
                    if (table.Contains("SecondsBetweenInterstitials"))
                        entry.SecondsBetweenInterstitials = Convert.ToInt32(table["SecondsBetweenInterstitials"]);
                    if (table.Contains("IsWhiteListed"))
                        entry.IsWhiteListed = (bool)table["IsWhiteListed"];
                    if (table.Contains("PaidFrequency"))
                        entry.PaidFrequency = Convert.ToInt32(table["PaidFrequency"]);
                    if (table.Contains("UnpaidFrequency"))
                        entry.UnpaidFrequency = Convert.ToInt32(table["UnpaidFrequency"]);
                    if (table.Contains("ShowCloseButton"))
                        entry.ShowCloseButton = (bool)table["ShowCloseButton"];
                    if (table.Contains("CloseAutomatically"))
                        entry.CloseAutomatically = (bool)table["CloseAutomatically"];
                    if (table.Contains("RequiredKeys"))
                        entry.RequiredKeys = table["RequiredKeys"] as Hashtable;
                }

                return entry;
            }

            /// <summary>
            /// Returns true when RequiredKeys is null or empty. Otherwise every key must exist in
            /// SaveManager and its saved value must match, and the first key that fails stops the
            /// loop with false.
            /// </summary>
            public bool CheckRequiredKeys()
            {
                bool success = true;
                bool result = true;

                if (RequiredKeys != null && RequiredKeys.Values.Count > 0)
                {
                    foreach (DictionaryEntry entry in RequiredKeys)
                    {
                        var key = entry.Key as string;

                        // A key that is not a string, or that has never been saved, fails at once,
                        // before any value comparison.
                        if (key == null || !SaveManager.Instance.ContainsKey(key))
                        {
                            result = false;
                            break;
                        }

                        var str = entry.Value as string;
                        // Text match: a non-empty string value passes when the saved string is
                        // equal to it.
                        if (!String.IsNullOrEmpty(str) && SaveManager.Instance.Load(key, String.Empty) == str)
                        {
                            result &= success;
                            continue;
                        }

                        // For a bool, the load default is the opposite of the expected value. A
                        // saved value that can't be read as a bool therefore can't match by
                        // falling back to the default.
                        var nullAbleBool = entry.Value as bool?;
                        if (nullAbleBool != null
                            && SaveManager.Instance.Load(key, !nullAbleBool.Value) == (nullAbleBool ?? false))
                        {
                            result &= success;
                            continue;
                        }

                        var errInt = 0;
                        // The string case above only succeeds on equal text. So a string value
                        // such as "5" whose saved text differs comes here and is compared as the
                        // int 5. int.MinValue is the load default, so a missing int never matches.
                        if (int.TryParse(entry.Value.ToString(), out errInt) && SaveManager.Instance.Load(key, int.MinValue) == errInt)
                        {
                            result &= success;
                            continue;
                        }

                        var errFloat = 0f;
                        // Last attempt, as a float, with float.MinValue as the load default. A
                        // value that passes none of the four checks fails the whole entry at the
                        // next step.
                        if (float.TryParse(entry.Value.ToString(), out errFloat) && SaveManager.Instance.Load(key, float.MinValue) == errFloat)
                        {
                            result &= success;
                            continue;
                        }

                        result = false;
                        break;
                    }
                }

                return result;
            }
        }
    }
}
