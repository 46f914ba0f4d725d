/*
 * Lookup helpers for dictionaries: an equality test on a stored value, a typed read that converts
 * strings and numbers into the requested type or enum, and two reads from string-keyed
 * dictionaries that fall back to null or a default when the key is missing or holds another type.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace TelraTia.Extensions
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// checks to see that IDictionary self has the value testValue for the specified key
        /// </summary>
        public static bool ValueEquals(this IDictionary self, object key, object testValue)
        {
            var equals = false;
            // A missing key or a null stored value gives false; otherwise the stored value's own
            // Equals decides, so a stored int 5 does not equal a long 5.
            if (self.Contains(key) && self[key] != null)
                equals = self[key].Equals(testValue);

            return equals;
        }


        /// <summary>
        /// attempts to grab the value from the IDictionary. Returns false if there is any problem grabbing it.
        /// </summary>
        public static bool TryGetValue<T>(this IDictionary self, object key, ref T value)
        {
            var retVal = false;
            if (self.Contains(key))
            {
                try
                {
                    var tmp = self[key];

                    // output the value if it is an enum
                    if (typeof(System.Enum).IsAssignableFrom(typeof(T)))
                    {
                        // grab the enum from a string
                        if (tmp is string)
                        {
                            // Enum.Parse is case-sensitive and throws on unknown names, and the
                            // catch turns that into false.
                            value = (T)System.Enum.Parse(typeof(T), tmp as string);
                            retVal = true;
                        }
                        else // If it is not a string it should be an int
                        {
                            // A non-string value is taken as the enum's numeric value: for
                            // enum { A = 1, B = 5 } a stored 1 gives A.
                            var intVal = (int)Convert.ChangeType(tmp, typeof(int));
                            value = (T)Enum.ToObject(typeof(T), intVal);
                            retVal = true;
                        }
                    }
                    else
                    {
                        // Convert.ChangeType turns, for example, the string "12" into int 12;
                        // values it cannot convert throw and end in false.
                        value = (T)Convert.ChangeType(tmp, typeof(T));
                        retVal = true;
                    }
                }
                catch
                {
                    return false;
                }
            }

            return retVal;
        }

        /// <summary>
        /// gets the value in the Dictionary if the key exists. If it doesnt it returns null.
        /// </summary>
        public static T GetOrNull<T>(this Dictionary<string, object> dictionary, string key) where T : class
        {
            if (dictionary.ContainsKey(key))
            {
                var value = dictionary[key];
                if (value is T)
                    return dictionary[key] as T;
            }

            return null;
        }


        /// <summary>
        /// gets the value in the Dictionary if the key exists. If it doesnt it returns the default value.
        /// </summary>
        public static T GetOrDefault<T>(this Dictionary<string, object> dictionary, string key) where T : struct
        {
            if (dictionary.ContainsKey(key))
            {
                var value = dictionary[key];
                // A boxed value unboxes only to its exact type, so a stored long read as int falls
                // through to the default 0.
                if (value is T)
                    return (T)dictionary[key];
            }

            return new T();
        }
    }
}
