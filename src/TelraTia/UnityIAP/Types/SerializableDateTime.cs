/*
 * Stores a moment as invariant-culture text so that Unity can serialize it. Every write goes
 * through Parse or FromDateTime, which normalize the text to one format, and ToDateTime reads it
 * back. Empty text and the default DateTime stand for each other.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace TelraTia.UnityIAP.Types
{
	/// <summary>
	/// A date and time that Unity can serialize: kept as text in the "yyyy-MM-dd HH:mm:ss" form; empty is the default DateTime.
	/// </summary>
	[Serializable]
	public class SerializableDateTime
	{
		private const string FORMAT = "yyyy-MM-dd HH:mm:ss";

		[SerializeField] private string m_Value = string.Empty;

		public SerializableDateTime(string value)
		{
			Parse(value, FORMAT);
		}

		public void Parse(string value, string format)
		{
			Parse(value, new string[] { format });
		}

		public void Parse(string value, string[] formats)
		{
			DateTime parsed = new DateTime();
			// Tries the given exact formats first, then any invariant-culture form; null, empty or
			// unreadable input leaves the value empty. Reformatting drops fractions of a second.
			bool isParsed = !string.IsNullOrEmpty(value)
				&& (DateTime.TryParseExact(value, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed)
				|| DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed));
			m_Value = isParsed ? parsed.ToString(FORMAT, CultureInfo.InvariantCulture) : string.Empty;
		}

		public DateTime ToDateTime()
		{
			DateTime result;
			if (!DateTime.TryParseExact(m_Value, FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
			{
				result = new DateTime();
			}
			return result;
		}

		public void FromDateTime(DateTime value)
		{
			// The default DateTime is stored as empty, so it round-trips through ToDateTime
			// unchanged.
			m_Value = value == new DateTime() ? string.Empty : value.ToString(FORMAT, CultureInfo.InvariantCulture);
		}

		public string ToString(string format)
		{
			return ToDateTime().ToString(format, CultureInfo.InvariantCulture);
		}

		public override string ToString()
		{
			return ToString(FORMAT);
		}
	}
}
