/*
 * Reads a typed value from a Hashtable, returning the supplied default when the key is missing, an
 * enum name cannot be parsed, a value type holds an empty string, or a reference-type value is
 * null.
 */
using System;
using System.Collections;
using UnityEngine;

namespace TelraTia
{
    public static class HashtableExtensions
    {
        public static T GetValue<T>(this Hashtable hashtable, object key, T @default = default(T))
        {
            T result = @default;
            if (hashtable.ContainsKey(key))
            {
                Type type = typeof(T);
                object value = hashtable[key];

                if (typeof(Enum).IsAssignableFrom(type))
                {
                    //If supplied a string, try to parse with value takes string.
                    if (value is string)
                    {
                        try
                        {
                            result = (T)Enum.Parse(type, (string)value);
                        }
                        catch
                        {
                            return result;
                        }
                    }
                    else
                    {
                        // Unlike the string branch, nothing is caught here: the number is taken as
                        // the enum member's value, and a value that cannot be converted throws to
                        // the caller.
                        int intValue = (int)Convert.ChangeType(value, typeof(int));
                        result = (T)Enum.ToObject(type, intValue);
                    }
                }
                else if (type.IsValueType)
                {
                    //Returns the default if the value is an empty string,
                    //otherwise it would bubble up to Convert and throw errors
                    bool isReturn = (value as string == string.Empty && type != typeof(string));
                    // Convert.ChangeType turns, for example, the string "3" into int 3; a value it
                    // cannot convert throws to the caller.
                    if (isReturn == false) result = (T)Convert.ChangeType(value, type);
                }
                else
                {
                    if (value != null)
                    {
                        // string is not a value type, so T = string lands here and needs the
                        // stored object to be a string already; a mismatched type throws
                        // InvalidCastException.
                        result = (T)value;
                    }
                }
            }
            return result;
        }
    }
}
