/*
 * Models the developer payload carried by Google Play purchases: a hash plus the original purchase
 * date, serializable by Unity and convertible to and from JSON. When Create is given a receipt, it
 * reads that receipt's payload and initial purchase date. It then fills any gaps with an MD5 hash
 * of the app identifier and the current time. Loading from a unified receipt unwraps several
 * nested JSON strings, the innermost possibly Base64-encoded, before reading the two keys.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using JUObject = TelraTia.JsonUtilities.LandanoJsonExtensions;

using UnityEngine;
using UnityEngine.Purchasing;

using TelraTia.Extensions;
using TelraTia.UnityIAP.Types;
using TelraTia.UnityIAP.Extensions;
using TelraTia.UnityIAP.Security;


namespace TelraTia.UnityIAP.Services.Android.GooglePlay
{
	[Serializable]
	public class GooglePlayDeveloperPayload
	{
		/// <summary>
		/// Used by ToString, ToJson and the Hashtable constructor; Load(IDictionary) parses with
		/// PurchaseReceipt's alternate timestamp formats instead.
		/// </summary>
		private const string DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

		[Tooltip("The hash used to validate purchase receipts.")]
		[SerializeField] private string m_Hash = string.Empty;

		[Tooltip("The date and time of the initial purchase.")]
		[SerializeField] private SerializableDateTime m_OriginalPurchaseDate = new SerializableDateTime(string.Empty);

		public GooglePlayDeveloperPayload()
		{ }

		/// <summary>
		/// Copies only keys that are present, so missing ones keep the field defaults; the table
		/// must not be null.
		/// </summary>
		public GooglePlayDeveloperPayload(Hashtable payload)
		{
			if (payload.ContainsKey(Keys.HASH))
			{
				m_Hash = payload[Keys.HASH].ToString();
			}

			if (payload.ContainsKey(Keys.ORIGINAL_PURCHASE_DATE))
			{
				m_OriginalPurchaseDate.Parse(payload[Keys.ORIGINAL_PURCHASE_DATE].ToString(), DATE_TIME_FORMAT);
			}
		}

		#region Properties

		/// <summary>
		/// Backed by SerializableDateTime so Unity can serialize it; the private setter means only
		/// Create changes it after construction.
		/// </summary>
		public DateTime OriginalPurchaseDate
		{
			get
			{
				return m_OriginalPurchaseDate.ToDateTime();
			}
			private set
			{
				m_OriginalPurchaseDate.FromDateTime(value);
			}
		}

		public string Hash
		{
			get { return m_Hash; }
			private set { m_Hash = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Shows the type name, then the hash and the date in DATE_TIME_FORMAT, each quoted.
		/// </summary>
		public override string ToString ()
		{
			StringBuilder sb = new StringBuilder();
			Type type = this.GetType();

			sb.AppendFormat("{0} ", type.Name);
			sb.Append("(");
			sb.AppendFormat("{0}=\"{1}\", ", Keys.HASH, Hash);
			sb.AppendFormat("{0}=\"{1}\"", Keys.ORIGINAL_PURCHASE_DATE, OriginalPurchaseDate.ToString(DATE_TIME_FORMAT));
			sb.Append(")");
			return sb.ToString();
		}

		/// <summary>
		/// Creates an object representing the Google Play developer payload
		/// </summary>
		/// <param name="receipt">The receipt from which to load payload data.</param>
		/// <returns>A <see cref="GooglePlayDeveloperPayload"/> object that represents the GooglePlay developer payload in the current context.</returns>
		public static GooglePlayDeveloperPayload Create (IStoreProductReceipt receipt = null)
		{
			GooglePlayDeveloperPayload developerPayload = new GooglePlayDeveloperPayload();
			if (null != receipt)
			{
				developerPayload.Load(receipt.UnifiedReceipt);
				// Overrides any date Load parsed from the payload with the receipt's own initial
				// purchase date.
				developerPayload.OriginalPurchaseDate = receipt.InitialPurchaseDate;
			}

			// With no receipt, or a receipt whose payload has no hash, the hash becomes the
			// uppercase hex MD5 of the application identifier.
			if (string.IsNullOrEmpty(developerPayload.Hash))
			{
				developerPayload.Hash = CalculateMD5Hash(Application.identifier);
			}

			// A default DateTime means no date was found, so the current local time is recorded as
			// the original purchase date.
			if (developerPayload.OriginalPurchaseDate == new DateTime())
			{
				developerPayload.OriginalPurchaseDate = DateTime.Now;
			}

			return developerPayload;
		}

		/// <summary>
		/// Loads the available data from the given payload values.
		/// </summary>
		/// <param name="dictionary">The deserialized payload values.</param>
		public void Load (IDictionary dictionary)
		{
			if (null != dictionary)
			{
				// Missing keys fall back to empty strings; a null dictionary leaves both fields
				// unchanged.
				m_Hash = dictionary.GetValue<string>(Keys.HASH, Defaults.HASH);
				string purchaseDate = dictionary.GetValue<string>(Keys.ORIGINAL_PURCHASE_DATE, Defaults.ORIGINAL_PURCHASE_DATE);
				m_OriginalPurchaseDate.Parse(purchaseDate, PurchaseReceipt.ALTERNATE_TIMESTAMP_FORMATS);
			}
		}

		/// <summary>
		/// Loads the available data from the given unified receipt from GooglePlay.
		/// </summary>
		/// <param name="receipt">The receipt from which to load payload data.</param>
		public void Load (UnifiedReceipt receipt)
		{
			// A receipt that yields no payload data gives null here, which Load ignores.
			IDictionary dictionary = GetDeveloperPayloadData(receipt);
			Load(dictionary);
		}

		/// <summary>
		/// Writes the same keys and date format that the Hashtable constructor reads back.
		/// </summary>
		public string ToJson ()
		{
			Hashtable values = new Hashtable();
			values.Add(Keys.HASH, m_Hash);
			values.Add(Keys.ORIGINAL_PURCHASE_DATE, m_OriginalPurchaseDate.ToString(DATE_TIME_FORMAT));

			return JUObject.toJson(values, false);
		}

		/// <summary>
		/// ASCII-encodes the input and formats each of MD5's 16 bytes as two uppercase hex digits,
		/// giving 32 characters.
		/// </summary>
		private static string CalculateMD5Hash (string input)
		{
			MD5 md5 = MD5.Create();
			byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
			byte[] hash = md5.ComputeHash(inputBytes);

			// Convert the byte array to hexadecimal string
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < hash.Length; i++)
			{
				sb.AppendFormat("{0:X2}", hash[i]);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Empty input returns null; text that isn't valid Base64 makes Convert throw a
		/// FormatException.
		/// </summary>
		private static string FromBase64String (string input)
		{
			string value = null;

			if (!string.IsNullOrEmpty(input))
            {
                var converted = Convert.FromBase64String(input);
                if (null != converted)
                {
                    value = Encoding.UTF8.GetString(converted);
                }
			}

			return value;
		}

		/// <summary>
		/// Unwraps the receipt Payload JSON, then its json string, then that object's
		/// developerPayload string, which is parsed again. If that result still has a
		/// developerPayload key, its value is decoded as Base64 and parsed, and an empty decode
		/// gives an empty table; without the key the parsed object itself is returned. A missing or
		/// unparsable layer returns null.
		/// </summary>
		private static IDictionary GetDeveloperPayloadData (UnifiedReceipt receipt)
		{
			IDictionary dictionary = null;

			if (null != receipt)
			{
				string payload = receipt.Payload;
				if (!string.IsNullOrEmpty(payload))
				{
					IDictionary payloadSource = JUObject.hashtableFromJson(payload);
					if (null != payloadSource)
					{
						string payloadJson = payloadSource.GetValue<string>(UnifiedReceiptKeys.JSON, UnifiedReceiptDefaults.JSON);
						if (!string.IsNullOrEmpty(payloadJson))
						{
							IDictionary payloadSignedSource = JUObject.hashtableFromJson(payloadJson);
							if (null != payloadSignedSource)
							{
								string developerPayload = payloadSignedSource.GetValue<string>(Keys.ROOT, null);
								if (!string.IsNullOrEmpty(developerPayload))
								{
									IDictionary developerPayloadSource = JUObject.hashtableFromJson(developerPayload);
									if (null != developerPayloadSource)
									{
										if (developerPayloadSource.Contains(Keys.ROOT))
										{
											string developerPayloadJson = developerPayloadSource.GetValue<string>(Keys.ROOT, (string)Defaults.ROOT);
											// Line breaks and surrounding whitespace are removed
											// so the Base64 decode sees only the encoded text.
											developerPayloadJson = developerPayloadJson.Replace("\n", string.Empty);
											developerPayloadJson = developerPayloadJson.Trim();
											string base64Data = FromBase64String(developerPayloadJson);

                                            if (string.IsNullOrEmpty(base64Data))
                                            {
                                                dictionary = new Hashtable();
                                            }
                                            else
                                            {
                                                dictionary = JUObject.hashtableFromJson(base64Data);
                                            }
										}
										else
										{
											dictionary = developerPayloadSource;
										}
									}
								}
							}
						}
					}
				}
			}

			return dictionary;
		}

		/// <summary>
		/// Empty-string fallbacks for key lookups; a missing hash therefore reads as empty, which
		/// Create then replaces.
		/// </summary>
		private static class Defaults
		{
			public const string ROOT = "";
			public const string HASH = "";
			public const string ORIGINAL_PURCHASE_DATE = "";
		}

		private static class Keys
		{
			public const string ROOT = "developerPayload";
			public const string HASH = "Hash";
			public const string ORIGINAL_PURCHASE_DATE = "OriginalPurchaseDate";
		}

		private static class UnifiedReceiptDefaults
		{
			public const string JSON = "";
			public const string SIGNATURE = "";
		}

		private static class UnifiedReceiptKeys
		{
			public const string JSON = "json";
			public const string SIGNATURE = "signature";
		}

		#endregion
	}
}
