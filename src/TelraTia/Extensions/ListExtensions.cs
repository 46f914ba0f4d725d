/*
 * Helpers for List: appending a sequence in reverse, an inclusive range search, a null-or-empty
 * test, an in-place random shuffle, and turning asset key/path pairs into a lookup dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace TelraTia.Extensions
{
    public static class ListExtensions
    {
        public static void AddRangeReverse<T>(this List<T> list, IEnumerable<T> items)
        {
            // For a sequence that is not an IList, Count and each ElementAt walk it from the
            // start; [1, 2, 3] appends 3, 2, 1.
            for (int i = items.Count() - 1; i >= 0; i--)
            {
                list.Add(items.ElementAt(i));
            }
        }

        public static bool ContainsWithin<T>(this List<T> list, T item, int startIndex, int endIndex)
        {
            var contains = false;
            // Both indices must lie in 0..Count-1, with startIndex strictly below endIndex, or the
            // result is false without a scan; endIndex itself is included in the search.
            if (endIndex > startIndex && startIndex >= 0 && startIndex < list.Count && endIndex >= 0 && endIndex < list.Count)
            {
                for (int i = startIndex; i <= endIndex; ++i)
                {
                    if (list[i].Equals(item))
                        contains = true;
                }
            }
            return contains;
        }

        public static bool IsNullOrEmpty<T>(this List<T> list)
        {
            return list == null || list.Count <= 0;
        }

        public static void Shuffle<T>(this List<T> list)
        {
            System.Random rng = new System.Random();
            int n = list.Count;
            // Each pass picks k from 0..n and swaps it into slot n: a list of 3 swaps slot 2 with
            // one of slots 0–2, then slot 1 with one of slots 0–1.
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                var value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        public static Dictionary<string,string> ConvertLoaderAssetKeyValuePairToDictionary(this IList<ResourceAssetLoader.sAssetKeyValuePair> List)
        {
            Dictionary<string, string> _dictionary = new Dictionary<string, string>();

            for (int i = 0; i < List.Count; ++i)
            {
                // Indexer assignment lets a later pair with the same key overwrite an earlier one
                // instead of throwing.
                _dictionary[List[i].key] = List[i].AssetPath;
            }

            return _dictionary;
        }
    }
}
