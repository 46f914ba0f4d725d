/*
 * GetValue and both GetArray overloads share ReadList and Convert. GetArray reads an entry that is
 * any enumerable other than a string or a dictionary and converts each item. A missing dictionary,
 * key or entry gives the caller's default, and so does an array entry that is not a list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace TelraTia.UnityIAP.Extensions
{
	/// <summary>
	/// Typed reads from decoded JSON objects: values are converted to the requested type (enums by name or number);
	/// a missing or unconvertible value gives the default.
	/// </summary>
	public static class DictionaryExtensions
	{
		public static T GetValue<T>(this IDictionary dictionary, object key, T defaultValue)
		{
			T result = defaultValue;
			if (dictionary != null && key != null && dictionary.Contains(key))
			{
				result = Convert(dictionary[key], defaultValue);
			}
			return result;
		}

		public static T[] GetArray<T>(this IDictionary dictionary, object key, T[] defaultValue)
		{
			IList<T> list = ReadList<T>(dictionary, key);
			return list == null ? defaultValue : ToArray(list);
		}

		/// <summary>
		/// For a Hashtable receiver, overload resolution picks this more specific overload, which
		/// returns the List itself instead of copying it into an array.
		/// </summary>
		public static IList<T> GetArray<T>(this Hashtable hashtable, object key, T[] defaultValue)
		{
			IList<T> list = ReadList<T>(hashtable, key);
			return list == null ? defaultValue : list;
		}

		private static IList<T> ReadList<T>(IDictionary dictionary, object key)
		{
			List<T> result = null;
			if (dictionary != null && key != null && dictionary.Contains(key))
			{
				IEnumerable items = dictionary[key] as IEnumerable;
				if (items != null && !(items is string) && !(items is IDictionary))
				{
					result = new List<T>();
					foreach (object item in items)
					{
						// An item that can't be converted becomes default(T) instead of failing
						// the whole read, so the list keeps its length.
						result.Add(Convert(item, default(T)));
					}
				}
			}
			return result;
		}

		private static T[] ToArray<T>(IList<T> list)
		{
			T[] array = new T[list.Count];
			list.CopyTo(array, 0);
			return array;
		}

		private static T Convert<T>(object value, T defaultValue)
		{
			// A value that already is a T comes back as it is; null never passes the is test and
			// gives the default.
			if (value is T) { return (T)value; }
			if (value == null) { return defaultValue; }
			try
			{
				Type type = typeof(T);
				if (type.IsEnum)
				{
					object parsed;
					if (value is string)
					{
						// Names are parsed ignoring case; a numeric string such as "2" also parses
						// to that value, and an unknown name gives the default.
						return Enum.TryParse(type, (string)value, true, out parsed) ? (T)parsed : defaultValue;
					}
					// Non-string values go through Int64, which rounds fractions, so a JSON 2.0
					// becomes the member with value 2; a number with no named member still
					// converts.
					return (T)Enum.ToObject(type, System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
				}
				// Invariant culture makes "1.5" read as 1.5 on every device; any FormatException,
				// InvalidCastException or OverflowException falls to the catch below.
				return (T)System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}
	}
}
