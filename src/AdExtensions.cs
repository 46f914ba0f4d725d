/*
 * Extension helpers for truncating doubles, converting objects to a target type, reading an ad
 * entry's type string as an AdConfig.AdType, invoking possibly null delegates, and copying a
 * Hashtable into a typed Dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Landano.Advertisements;

public static class AdExtensions
{
	public static double TruncateDouble(this double value)
	{
		return Math.Truncate(value);
	}

	public static T ConvertTo<T>(this object value)
	{
		try
		{
			// An enum value is parsed back from its own name into its own enum type before the
			// cast to T, while anything else goes through Convert.ChangeType. A null value fails
			// at GetType, and that failure is wrapped at the catch below.
			return value.GetType().IsEnum ? (T)Enum.Parse(value.GetType(), value.ToString(), true) : (T)Convert.ChangeType(value, typeof(T));
		}
		catch (Exception e)
		{
			throw new Exception("Convert exception", e);
		}
	}

	public static AdConfig.AdType AdType(this AdConfig.AdEntry adEntry)
	{
		AdConfig.AdType adType = AdConfig.AdType.None;
		// Enum.Parse here is case-sensitive and throws for a null or unknown name, so such input
		// raises an exception instead of returning None.
		object convertedAdType = Enum.Parse(typeof(AdConfig.AdType), adEntry.Type);
		if (convertedAdType is AdConfig.AdType)
		{
			adType = (AdConfig.AdType)convertedAdType;
		}

		return adType;
	}

	public static void SafeInvoke(this Action action)
	{
		if (action != null)
		{
			action.Invoke();
		}
	}

	public static void SafeInvoke<T>(this Action<T> action, T value)
	{
		if (action != null)
		{
			action.Invoke(value);
		}
	}

	public static void SafeInvoke<T, U>(this Action<T, U> action, T obj1, U obj2)
	{
		if (action != null)
		{
			action.Invoke(obj1, obj2);
		}
	}

	public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this Hashtable hashtable,Converter<object, TValue> valueConverter)
	{
		if (hashtable == null)
		{
			throw new ArgumentNullException();
		}

		var dictionary = new Dictionary<TKey, TValue>();
		foreach (DictionaryEntry pair in hashtable)
		{
			// A key that is not a TKey throws InvalidCastException. Every value goes through
			// valueConverter before it is added.
			TKey key = (TKey)pair.Key;
			TValue value = valueConverter(pair.Value);
			dictionary.Add(key, value);
		}

		return dictionary;
	}
}
