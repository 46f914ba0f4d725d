/*
 * Shows one language toggle per supported culture name, marks the toggle for the current language,
 * and switches the game's language when the player picks another. The list starts as a serialized
 * default and is replaced wholesale by the configuration's Languages when a configuration is
 * given. Every enable and every Initialize rebuilds the buttons from scratch: existing buttons are
 * removed from the group and destroyed, new ones are created in list order, and then the active
 * one is chosen.
 */
using System.Collections.Generic;
using TelraTia.BelnoTra;
using TelraTia.Settings.Configurations;
using TelraTia.Settings.Languages;
using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.Settings.Views.Sections
{
	public class LanguageSection : SettingsSection
	{
		private const SystemLanguage FALLBACK_LANGUAGE = SystemLanguage.English;
		private const string DEBUG_TAG = "NorneFen";
		private const string LANGUAGE_GROUP_NAME = "Language";
		private const string ANDROID_CHINESE_TRADITIONAL_LOCALE = "ZH_HANT";

		[Header("Language Section")]
		[SerializeField]
		private BUIToggleGroup m_ToggleGroup;

		[SerializeField]
		private LanguageToggleButton m_TogglePrefab;

		[SerializeField]
		private List<string> m_SupportedLanguages = new List<string>
		{
			"EN-US", "FR-CA"
		};

		//----------------------- VARIABLES ---------------------//

		private IList<LanguageToggleButton> m_Buttons = new List<LanguageToggleButton>();

		//------------------------- UNITY -----------------------//

		protected override void OnEnable()
		{
			// Buttons are rebuilt before base.OnEnable runs, so each enable starts from the
			// current language list.
			Initialize();

			base.OnEnable();
		}

		protected override void Initialize(SettingsConfiguration config)
		{
			base.Initialize(config);

			if (config != null)
			{
				// Config languages replace the defaults entirely, so an empty list in the config
				// leaves no buttons.
				m_SupportedLanguages.Clear();
				m_SupportedLanguages.AddRange(config.Languages);
			}

			Initialize();
		}

		protected override void RegisterDelegates()
		{
			base.RegisterDelegates();

			if (m_ToggleGroup != null)
			{
				m_ToggleGroup.ActiveToggleChanged += OnActiveToggleChanged;
			}
		}

		protected override void UnregisterDelegates()
		{
			base.UnregisterDelegates();

			if (m_ToggleGroup != null)
			{
				m_ToggleGroup.ActiveToggleChanged -= OnActiveToggleChanged;
			}
		}

		//------------------- PUBLIC METHODS -------------------//

		public static IDictionary<string, int> GetLanguageOccurances(IList<string> cultureNames)
		{
			// Counts how many names share each language code. Example: if two names give the same
			// code, that code maps to 2, and CreateButtons then appends the region code to both
			// display names. Null or empty names are not counted.
			IDictionary<string, int> occurances = new Dictionary<string, int>();

			for (int i = 0; i < cultureNames.Count; i++)
			{
				string name = cultureNames[i];
				if (!string.IsNullOrEmpty(name))
				{
					string languageCode = LanguageData.GetLanguageCode(name);

					if (occurances.ContainsKey(languageCode))
					{
						occurances[languageCode]++;
					}
					else
					{
						occurances[languageCode] = 1;
					}
				}
			}

			return occurances;
		}

		//------------------- PRIVATE METHODS ------------------//

		private static bool SetActiveButton(IList<LanguageToggleButton> buttons, SystemLanguage language, string regionCode = null)
		{
			// Every button is set on or off, not just the match, and the result says whether at
			// least one matched. A null regionCode compares the language only.
			bool found = false;

			if (buttons != null)
			{
				for (int i = 0; i < buttons.Count; i++)
				{
					LanguageToggleButton button = buttons[i];

					if (button != null)
					{
						LanguageData data = button.Data;

						if (data != null)
						{
							bool active = data.Language == language;

							if (regionCode != null)
							{
								active &= data.RegionCode == regionCode;
							}

							button.isOn = active;

							found |= active;
						}
					}
				}
			}

			return found;
		}

		private static void SetLanguage(LanguageData data)
		{
			if (data != null)
			{
				LocalizationManager.Instance.ChangeLanguageTo(data.Language, data.RegionCode);
			}
		}

		private void ClearButtons()
		{
			for (int i = 0; i < m_Buttons.Count; i++)
			{
				LanguageToggleButton button = m_Buttons[i];

				if (button != null)
				{
					// Removed from the toggle group before being destroyed so the group keeps no
					// reference to it.
					m_ToggleGroup.RemoveToggle(button);
					Destroy(button.gameObject);
				}
			}

			m_Buttons.Clear();
		}

		private LanguageToggleButton CreateButton(LanguageData data)
		{
			LanguageToggleButton obj = Instantiate(m_TogglePrefab);

			if (obj != null)
			{
				// Passing false for worldPositionStays keeps the prefab's local layout under the
				// group.
				obj.transform.SetParent(m_ToggleGroup.transform, false);
				obj.group = m_ToggleGroup;
				obj.name = data.DisplayName;
				obj.Data = data;

				if (m_ToggleGroup != null)
				{
					m_ToggleGroup.AddToggle(obj);
				}
			}

			return obj;
		}

		private void CreateButtons()
		{
			IList<string> cultureNames = m_SupportedLanguages;
			IDictionary<string, int> occurances = GetLanguageOccurances(cultureNames);

			for (int i = 0; i < cultureNames.Count; i++)
			{
				string name = cultureNames[i];

				SystemLanguage language = LanguageData.GetSystemLanguage(name);
				string languageCode = LanguageData.GetLanguageCode(name);
				string languageName = LanguageData.GetLanguageName(name);
				string regionCode = LanguageData.GetRegionCode(name);

				// Example: two names sharing a language code with regions R1 and R2 display as
				// "Name (R1)" and "Name (R2)". A language listed once keeps its plain name.
				if (occurances != null
					&& occurances.ContainsKey(languageCode) && occurances[languageCode] > 1
					&& !string.IsNullOrEmpty(regionCode))
				{
					languageName = string.Format("{0} ({1})", languageName, regionCode);
				}

				LanguageData data = new LanguageData
				{
					RegionCode = regionCode,
					DisplayName = languageName,
					Language = language
				};

				// Find special language code
				LocalizationManager.eSpecialLanguageCode code = LocalizationManager.eSpecialLanguageCode.NONE;
				// Takes the first enum value, in the order Enum.GetValues returns them, whose name
				// occurs in the culture name as a case-sensitive substring. NONE stays when
				// nothing matches.
				foreach (var lang_code in System.Enum.GetValues(typeof(LocalizationManager.eSpecialLanguageCode)))
				{
					if(name.Contains(lang_code.ToString()))
					{
						code = (LocalizationManager.eSpecialLanguageCode)lang_code;
						break;
					}
				}
				data.SpecialLanguageCode = code;

				LanguageToggleButton button = CreateButton(data);

				m_Buttons.Add(button);
			}
		}

		private void Initialize()
		{
			ClearButtons();
			CreateButtons();
			SetActiveButton();
		}

		private void OnActiveToggleChanged(Toggle toggle)
		{
			LanguageToggleButton button = toggle as LanguageToggleButton;

			// Toggle changes that do not come from a LanguageToggleButton are ignored.
			if (button != null)
			{
				SetLanguage(button.Data);
			}
		}

		/// <summary>
		/// Matching tries the language plus region first, then the language alone, then English. A
		/// null region makes the first try the same as the second.
		/// </summary>
		private void SetActiveButton()
		{
			if (!LocalizationManager.IsInstanceNull)
			{
				SystemLanguage language = LocalizationManager.Instance.CurrentSystemLanguage;

				// The custom locale is used as a region code only when it differs from the
				// hardware locale.
				string regionCode = LocalizationManager.Instance.CustomLocale;

				// If the customLocale is the same as the hardware locale, the region code is not used
				regionCode = HardwareManager.Instance.HardwareLocale != regionCode ? regionCode : null;

				// Android Chinese locale - ZH_HANT => ChineseTraditional, otherwise ChineseSimplified
				if (language == SystemLanguage.Chinese)
				{
					// Generic Chinese becomes Traditional when the manager's language string
					// equals ZH_HANT, and Simplified otherwise.
					if (LocalizationManager.Instance.Language == ANDROID_CHINESE_TRADITIONAL_LOCALE)
					{
						language = SystemLanguage.ChineseTraditional;
					}
					else
					{
						language = SystemLanguage.ChineseSimplified;
					}
				}

				// Plain ZH language code => Chinese
                if (language == SystemLanguage.ChineseSimplified)
                {
                    // Simplified is turned back into plain Chinese when the language string is
                    // exactly ZH.
                    if (LocalizationManager.Instance.Language.Equals(LocalizationManager.eSpecialLanguageCode.ZH.ToString()))
                    {
                        language = SystemLanguage.Chinese;
                    }
                }

                // Language with region code
				if (!SetActiveButton(m_Buttons, language, regionCode))
				{
					// Language with no region code
					if (!SetActiveButton(m_Buttons, language))
					{
						// Fallback
						SetActiveButton(m_Buttons, FALLBACK_LANGUAGE);
					}
				}
			}
		}
	}
}
