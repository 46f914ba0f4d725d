/*
 * Turns a JSON text file keyed by locale into one display string per locale and serves the string
 * for the current language. Each top-level entry whose value is an object contributes its
 * "Content" array, joined line by line, and other entries are ignored. Text resolves the language
 * code at read time, falls back to EN, and returns an empty string if neither code has content.
 * Subclasses only name the config Key and the localization key used for Title.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using TelraTia.JsonUtilities;
using TelraTia.Configurations;
using TelraTia.BelnoTra;

namespace TelraTia.Settings.LocalizedTextFile
{
	public abstract class LocalizedTextFileConfiguration : SwrveDynamicConfiguration
	{
		private const string DEBUG_TAG = "LocalizedTextFileConfiguration";
		private const string ERROR_LOG = "Could not load {0} from config file.";
		private const string DEFAULT_LANGUAGE_CODE = "EN";
		private const string CONTENT_KEY = "Content";
		protected class Keys
		{
			public const string LANGUAGE_CODE = "EN";
		}

		protected class Defaults
		{
			/// <summary>
			/// Default shape of one locale entry: a Content list holding two empty lines.
			/// </summary>
			public static Hashtable LANGUAGE_CODE = new Hashtable
			{
				{ CONTENT_KEY, new ArrayList { string.Empty, string.Empty } }
			};
		}

		//----------------------- VARIABLES -----------------------//
		
		private Dictionary<string, string> m_Content = new Dictionary<string, string>();

		//--------------- ABSTRACT LAZY PROPERTIES ----------------//
		
		protected abstract string TitleLocalizationKey { get; }

		//---------------------- PROPERTIES -----------------------//
		
		public string Title
		{
			get { return LocalizationManager.Instance.GetLocalizedString(TitleLocalizationKey); }
		}

		public string Text
		{
			get
			{
				return GetLocalizedContent();
			}
		}

		//------------------------ UNITY --------------------------//
		
		//---------------------- AUTO EVENTS ----------------------//

		//--------------------- CUSTOM EVENTS ---------------------//
		
		protected override void LoadFromJsonFile(JSONFile jsonFile)
		{
			if (jsonFile != null)
			{
				LoadContent(jsonFile);
			}
		}

		//-------------------- UPDATE METHODS ---------------------//

		private void LoadContent(JSONFile jsonFile)
		{
			// Cleared first so a reload replaces the content instead of merging with it, which
			// drops any locale missing from the new file.
			m_Content.Clear();

			if (jsonFile != null)
			{
				Hashtable rootHash = jsonFile.Values;

				if (rootHash != null)
				{
					foreach (object key in rootHash.Keys)
					{
						// Values that are not objects, such as plain strings or arrays at the
						// root, are skipped without logging.
						if (rootHash[key] is Hashtable)
						{
							string locale = key.ToString();

							Hashtable contentHash = rootHash[key] as Hashtable;
							m_Content[locale] = ParseContent(contentHash);
						}
					}
				}
				else
				{
					Debudge.LogErrorFormat(DEBUG_TAG, ERROR_LOG, Key);
				}
			}
		}

		private static string ParseContent(Hashtable contentHash)
		{
			string content = string.Empty;

			// A locale object with no Content array still stores an empty string, so that locale
			// counts as present and the EN fallback is not used for it.
			if (contentHash.ContainsKey(CONTENT_KEY) && contentHash[CONTENT_KEY] is ArrayList)
			{
				content = ParseTextLines(contentHash[CONTENT_KEY] as ArrayList);
			}

			return content;
		}

		private static string ParseTextLines(ArrayList textLines)
		{
			StringBuilder contentBuilder = new StringBuilder();

			foreach (object textLine in textLines)
			{
				// Non-string items become empty lines, and every line ends with a newline, so
				// ["Hi", 3] becomes "Hi\n\n".
				string line = textLine as string ?? string.Empty;
				contentBuilder.AppendFormat("{0}\n", line);
			}

			return contentBuilder.ToString();
		}

		//----------------------- ACTIONS -------------------------//
		//--------------------- PUBLIC METHODS --------------------//
		//--------------------- PRIVATE METHODS -------------------//

		private string GetLocalizedContent()
		{
			string languageCode = GetLanguageCode();

			// Example: current code FR with only EN loaded logs a warning and returns the EN text.
			// If EN is also absent, an error is logged and the result is empty.
			if (!m_Content.ContainsKey(languageCode))
			{
				Debudge.LogWarning(DEBUG_TAG, "No localized content found for " + languageCode + ". Defaulting to EN.");
				languageCode = DEFAULT_LANGUAGE_CODE;
			}

			if (m_Content.ContainsKey(languageCode))
			{
				return m_Content[languageCode];
			}

			Debug.LogError("No content found for " + languageCode);
			return string.Empty;
		}

		private static string GetLanguageCode()
		{
			SystemLanguage language = LocalizationManager.Instance.CurrentSystemLanguage;
			return LocalizationManager.Instance.GetLanguageCodeFromSystemLanguage(language, DEFAULT_LANGUAGE_CODE);
		}
	}
}
