/*
 * Holds the currency fields of a NumberFormatInfo in serialized fields and converts them both ways
 * through two explicit casts, each of which turns null into null. The ISO currency code is outside
 * both casts: it is only set and read through ISOCurrencySymbol, so a cast to this type leaves it
 * empty. Converting back starts from a clone of the invariant format, so every field not copied
 * here keeps its invariant value.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace TelraTia.UnityIAP.Currency
{
	/// <summary>
	/// The currency part of a NumberFormatInfo in a form Unity can serialize, plus the ISO currency code that NumberFormatInfo lacks.
	/// </summary>
	[Serializable]
	public class SerializableNumberFormatInfo
	{
		/// <summary>
		/// Defaults match the invariant culture's currency separators, two decimal digits and
		/// groups of three digits.
		/// </summary>
		[SerializeField] private string m_ISOCurrencySymbol = string.Empty;
		[SerializeField] private string m_CurrencySymbol = string.Empty;
		[SerializeField] private string m_CurrencyDecimalSeparator = ".";
		[SerializeField] private string m_CurrencyGroupSeparator = ",";
		[SerializeField] private int m_CurrencyDecimalDigits = 2;
		[SerializeField] private int[] m_CurrencyGroupSizes = new int[] { 3 };
		/// <summary>
		/// Pattern indexes as NumberFormatInfo defines them; 0 is the default for both.
		/// </summary>
		[SerializeField] private int m_CurrencyNegativePattern;
		[SerializeField] private int m_CurrencyPositivePattern;

		public string ISOCurrencySymbol
		{
			get { return m_ISOCurrencySymbol; }
			set { m_ISOCurrencySymbol = value; }
		}

		public string CurrencyDecimalSeparator
		{
			get { return m_CurrencyDecimalSeparator; }
		}

		public string CurrencyGroupSeparator
		{
			get { return m_CurrencyGroupSeparator; }
		}

		public static explicit operator SerializableNumberFormatInfo(NumberFormatInfo info)
		{
			SerializableNumberFormatInfo result = null;
			if (info != null)
			{
				result = new SerializableNumberFormatInfo();
				result.m_CurrencySymbol = info.CurrencySymbol;
				result.m_CurrencyDecimalSeparator = info.CurrencyDecimalSeparator;
				result.m_CurrencyGroupSeparator = info.CurrencyGroupSeparator;
				result.m_CurrencyDecimalDigits = info.CurrencyDecimalDigits;
				result.m_CurrencyGroupSizes = info.CurrencyGroupSizes;
				result.m_CurrencyNegativePattern = info.CurrencyNegativePattern;
				result.m_CurrencyPositivePattern = info.CurrencyPositivePattern;
			}
			return result;
		}

		public static explicit operator NumberFormatInfo(SerializableNumberFormatInfo info)
		{
			NumberFormatInfo result = null;
			if (info != null)
			{
				// Cloning gives a writable instance, because InvariantInfo itself is read-only and
				// its setters throw.
				result = (NumberFormatInfo)NumberFormatInfo.InvariantInfo.Clone();
				result.CurrencySymbol = info.m_CurrencySymbol;
				// The NumberFormatInfo setters check their values (decimal digits must be between
				// 0 and 99, and each pattern index must lie within its range), so out-of-range
				// serialized data makes this cast throw.
				result.CurrencyDecimalSeparator = info.m_CurrencyDecimalSeparator;
				result.CurrencyGroupSeparator = info.m_CurrencyGroupSeparator;
				result.CurrencyDecimalDigits = info.m_CurrencyDecimalDigits;
				result.CurrencyGroupSizes = info.m_CurrencyGroupSizes;
				result.CurrencyNegativePattern = info.m_CurrencyNegativePattern;
				result.CurrencyPositivePattern = info.m_CurrencyPositivePattern;
			}
			return result;
		}
	}
}
