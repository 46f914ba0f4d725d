/*
 * Lazily created singleton that picks the active language, loads key/value strings from XML text
 * assets in Resources, and answers string lookups. ChangeLanguageTo drives the path: it stores and
 * saves the chosen SystemLanguage, then SetupLocalization turns the hardware or custom locale plus
 * a settings XML into m_BaseLanguage and m_Language. LoadStrings then refills the string table,
 * loading the base language first and the specific language second so that its values replace
 * shared keys, and finally LocaleChanged fires. The Init methods load the remote configuration
 * only after that first change, so its overrides are consulted only by GetLocalizedString.
 */
using Mono.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using TelraTia.Localization;
using TelraTia.Localization.Constants;
using UnityEngine;

using BLC = TelraTia.Localization.Constants.LocalizationCharacters;

public class LocalizationManager
{	
	public enum eSpecialLanguageCode
	{
		NONE,
		ZH_HANT,
		ZH,
		JA
	}
	
	public enum eCountryCodes
	{
		US, // United States
		ES, // Spain
		PT, // Portugal
		EU, // Europe
		CA, // Canada
		LA, // Latin America
		RU, // Russian
		DE, // Germany
		IT, // Italian
		JA, // Japanese
		KO, // Korean
		TR, // Turkish
		NL, // Dutch
		CS, // Czech
		UK, // UK English
		CN, // China
		HK,	// Hong Kong
	}

	/// <summary>
	/// Pairs a language code with a country code; Locale joins them with an underscore in upper
	/// case, so ("ZH-HANT", "HK") gives "ZH-HANT_HK".
	/// </summary>
	public class LanguageDialectOverride 
	{
		public string LanguageCode;
		public string CountryCode;

		public LanguageDialectOverride( string languageCode, string countryCode )
		{
			LanguageCode = languageCode;
			CountryCode = countryCode;
		}

        public string Locale
        {
            get
            {
                string result = ( LanguageCode + "_" + CountryCode ).ToUpper();
                return result;
            }
        }
    }
    #region Overrides
    /// <summary>
    /// Keys must be upper case because SetupLocalization looks them up with the hardware or custom
    /// dialect upper-cased. A hit replaces the parsed language and country, and it also rewrites
    /// the saved CustomLocale and CustomLocaleDialect.
    /// </summary>
    private static readonly Dictionary<string, LanguageDialectOverride> LANGUAGE_DIALECT_OVERRIDE = new Dictionary<string, LanguageDialectOverride>
    {
        // English
        { "EN-AU", new LanguageDialectOverride( DEFAULT, "AU" ) }, // english-Australia
        { "EN-CA", new LanguageDialectOverride( DEFAULT, "CA" ) }, // english-Canada
        { "EN-GB", new LanguageDialectOverride( DEFAULT, "GB" ) }, // english-Great Britain
        { "EN-IN", new LanguageDialectOverride( DEFAULT, "IN" ) }, // english-India

        // Spanish
        { "ES-MX", new LanguageDialectOverride( "ES", "MX" ) }, // spanish-Mexico
        { "ES-419", new LanguageDialectOverride( "ES", "LA" ) }, // spanish-Latin America

        // French
        { "FR-CA", new LanguageDialectOverride( "FR", "CA" ) }, // french-Canada
        { "FR-FR", new LanguageDialectOverride( "FR", "FR" ) }, // french-Europe

        // Portuguese
        { "PT-BR", new LanguageDialectOverride( "PT", "BR" ) }, // portuguese-Brazil

        // Chinese
        // from GP - Chinese (Simplified) [zh]
        { "ZH-CN", new LanguageDialectOverride( "ZH", "CN" ) }, // chinese-China.
        
        // from GP - Chinese (Traditional) [zh-Hant]
        { "ZH-HANT-CN", new LanguageDialectOverride( "ZH-HANT", "CN" ) }, // chinese-China.
        { "ZH-HANT-HK", new LanguageDialectOverride( "ZH-HANT", "HK" ) }, // chinese-Hong Kong
        { "ZH-HANT-MO", new LanguageDialectOverride( "ZH-HANT", "MO" ) }, // chinese-Macau
        { "ZH-HANT-SG", new LanguageDialectOverride( "ZH-HANT", "SG" ) }, // chinese-Singapore
        { "ZH-HANT-TW", new LanguageDialectOverride( "ZH-HANT", "TW" ) }, // chinese-Taiwan

        // from HardwareManager - {language}-{ISO-3166 country code}
        { "ZH-HK",  new LanguageDialectOverride( "ZH-HANT", "HK" ) }, // chinese-Hong Kong
        { "ZH-MO",  new LanguageDialectOverride( "ZH-HANT", "MO" ) }, // chinese-Macau
        { "ZH-SG",  new LanguageDialectOverride( "ZH-HANT", "SG" ) }, // chinese-Singapore
        { "ZH-TW",  new LanguageDialectOverride( "ZH-HANT", "TW" ) }, // chinese-Taiwan
    };

    public readonly char[] SpecialLanguagesPunctuation = { '。', '、', 'ー', '，' };
    #endregion Overrides

    #region Constants

    /// <summary>
    /// PlayerPrefs keys for the custom dialect and locale, written on every set of the matching
    /// property.
    /// </summary>
    private const string CUSTOM_LOCALE_DIALECT_KEY = "LOCALIZATION_CUSTOM_LOCALE_DIALECT";
    private const string CUSTOM_LOCALE_KEY = "LOCALIZATION_CUSTOM_LOCALE";

    private const string DEBUDGE_TAG = "LOCALIZATION";
	private const string DEFAULT = "EN";
    private const string FILE = "Strings";
	/// <summary>
	/// Builds language-scoped override keys; with language "FR" and key "PLAY" it yields "FR_PLAY".
	/// </summary>
	private const string LANGUAGE_KEY_FORMAT = "{0}_{1}";
	private const string MODULE_KEY = "LocalizationManager";
	/// <summary>
	/// Resources root: strings live at PATH + code + "/Strings" and the language settings at PATH +
	/// SETTING_FILE.
	/// </summary>
	private const string PATH = "XML/LocalizedStrings/";
	/// <summary>
	/// SaveManager key holding the chosen SystemLanguage stored as an int.
	/// </summary>
	private const string SAVE_LANG_KEY = "LOCALIZATION_LANGUAGE";
    private const string SETTING_FILE = "Localization_Settings";

    // Platform suffixes
    private const string PLATFORM_SUFFIX = "_GOOGLEPLAY";
    /// <summary>
    /// GetLocalizedString tries key + PLATFORM_SUFFIX before key + FALLBACK_SUFFIX, and both before
    /// the bare key.
    /// </summary>
    private const string FALLBACK_SUFFIX = "_ANDROID";

    #endregion Constants
    
    #region Variables

    /// <summary>
    /// Set by the constructor itself and cleared by the finalizer.
    /// </summary>
    private static LocalizationManager m_Instance;
	
	protected SystemLanguage m_CurrentSystemLanguage = SystemLanguage.Unknown;

	/// <summary>
	/// Overwritten by SetupLocalization with each settings entry's code in turn; it ends as the
	/// matched entry or, with no match, the default language.
	/// </summary>
	protected string m_BaseLanguage = DEFAULT;
    protected string m_BaseLanguageFallback = string.Empty;
    protected string m_DefaultLanguage = DEFAULT;
	protected string m_Language = DEFAULT;

    /// <summary>
    /// Null until LoadStrings or AddStringsFromLocalizedXMLFile runs; while null, lookups return
    /// the key unchanged.
    /// </summary>
    private Hashtable m_StringsList;

    /// <summary>
    /// When true, SetupLocalization reads CustomLocale and CustomLocaleDialect instead of the
    /// hardware values; the flag itself is not persisted.
    /// </summary>
    private bool m_UseCustomLocale = false;
	/// <summary>
	/// Null means "not read yet"; the getters then pull from PlayerPrefs.
	/// </summary>
	private string m_CustomLocale = null;
	private string m_CustomLocaleDialect = null;

    private LocalizationManagerConfiguration m_Configuration;
    #endregion Variables

    #region Events

    /// <summary>
    /// Private, and it registers itself, which is why the Instance getter can discard the result of
    /// new.
    /// </summary>
    private LocalizationManager()
    {
        m_Instance = this;
    }

    /// <summary>
    /// Raised at the end of every ChangeLanguageTo, after the strings have been reloaded.
    /// </summary>
    private event Action m_LocaleChanged;
    public event Action LocaleChanged
    {
        add
        {
            m_LocaleChanged += value;
        }
        remove
        {
            m_LocaleChanged -= value;
        }
    }

    #endregion Events

    #region Properties

    public string DefaultLanguage
    {
        get
        {
            return m_DefaultLanguage;
        }
    }

    public string BaseLanguage
    {
        get
        {
            return m_BaseLanguage;
        }
    }

    public string BaseLanguageFallback
    {
        get
        {
            return m_BaseLanguageFallback;
        }
    }

    /// <summary>
    /// The resolved language code, used to scope configuration overrides and read by
    /// LocalizedFontController for font matching.
    /// </summary>
    public string Language
    {
        get
        {
            return m_Language;
        }
    }

    public bool UseCustomLocale
    {
        get
        {
            return m_UseCustomLocale;
        }
        set
        {
            m_UseCustomLocale = value;
        }
    }

    public static LocalizationManager Instance
	{
		get
		{
			if( m_Instance == null )
			{
				new LocalizationManager();
			}
			
			return m_Instance;
		}
	}

	/// <summary>
	/// Lets callers check for an instance without creating one through Instance.
	/// </summary>
	public static bool IsInstanceNull
	{
		get
		{
			return m_Instance == null;
		}
	}

	public string CustomLocale
	{
		get
		{
			if( m_CustomLocale == null )
			{
				// Goes through the setter, so the first read saves the hardware locale to
				// PlayerPrefs when no value was stored.
				CustomLocale = PlayerPrefs.GetString( CUSTOM_LOCALE_KEY, HardwareManager.Instance.HardwareLocale );
			}

			return m_CustomLocale;
		}

		// Null is stored as an empty string, so the getter does not reload the value from
		// PlayerPrefs after a null assignment.
		protected set
        {
			m_CustomLocale = value;

			if( m_CustomLocale == null )
			{
				m_CustomLocale = string.Empty;
			}

			PlayerPrefs.SetString( CUSTOM_LOCALE_KEY, m_CustomLocale );
		}
	}

	public string CustomLocaleDialect
	{
		get
		{
			if (m_CustomLocaleDialect == null)
            {
				// Same lazy pattern as CustomLocale, but it defaults to the hardware language,
				// such as "zh-HK", which is the form the dialect table is keyed by.
				CustomLocaleDialect = PlayerPrefs.GetString(CUSTOM_LOCALE_DIALECT_KEY, HardwareManager.Instance.HardwareLanguage);
			}

			return m_CustomLocaleDialect;
		}

		protected set
        {
			m_CustomLocaleDialect = value;

			if (m_CustomLocaleDialect == null)
            {
				m_CustomLocaleDialect = string.Empty;
			}

			PlayerPrefs.SetString(CUSTOM_LOCALE_DIALECT_KEY, m_CustomLocaleDialect);
		}
	}

    // - Localization Service properties ---------------------------------------------------------
    public SystemLanguage CurrentSystemLanguage
    {
        // Set first in ChangeLanguageTo because GetLanguageCode reads it during SetupLocalization.
        get { return m_CurrentSystemLanguage; }
    }

    #endregion Properties

    ~LocalizationManager()
    {
        m_Instance = null;
    }
	
	/// <summary>
	/// The configuration is created after the strings load, and only once, so later language
	/// changes reuse it.
	/// </summary>
	public void InitWithDeviceLanguage()
    {
        ChangeLanguageTo( GetApplicationSystemLanguage() );

        LoadConfiguration();
    }
	
	public void InitWithSavedLanguage()
    {
        // Restores the saved language as an int and falls back to the current system language when
        // nothing has been saved.
        ChangeLanguageTo( (SystemLanguage)SaveManager.Instance.Load( SAVE_LANG_KEY, (int)GetApplicationSystemLanguage() ) );

        LoadConfiguration();
    }

	/// <summary>
	/// If the first branch runs, the CustomLocale setter has already written the locale key, so the
	/// second branch only applies when a language was saved without a locale.
	/// </summary>
	public void SetDefaultLanguageAndLocale( SystemLanguage defaultLanguage, string defaultLocale )
	{
		if( !SaveManager.Instance.ContainsKey( SAVE_LANG_KEY ) )
        {
			ChangeLanguageTo( defaultLanguage, defaultLocale );
		}

		if( !PlayerPrefs.HasKey( CUSTOM_LOCALE_KEY ) )
        {
			PlayerPrefs.SetString( CUSTOM_LOCALE_KEY, defaultLocale );
			m_CustomLocale = defaultLocale;
		}
	}
	
	public SystemLanguage GetApplicationSystemLanguage()
    {
		return Application.systemLanguage;
	}
	
	/// <summary>
	/// The order matters: SetupLocalization needs m_CurrentSystemLanguage, LoadStrings needs the
	/// codes that SetupLocalization resolves, and listeners must see the new table.
	/// </summary>
	public void ChangeLanguageTo( SystemLanguage language )
    {
        m_CurrentSystemLanguage = language;
		SaveManager.Instance.Save( SAVE_LANG_KEY, (int)language );
		
		SetupLocalization();
		LoadStrings();

        m_LocaleChanged?.Invoke();
    }
	
	public void ChangeLanguageTo( SystemLanguage language, string locale )
    {
		// Set before the language change so that SetupLocalization sees it when UseCustomLocale is
		// true.
		CustomLocale = locale;
		
		ChangeLanguageTo( language );
	}
	
	public string GetLocalizedString( string key )
    {
        // A null key is treated as empty only for the no-table return and the final replace.
        string stringToUse = key == null ? string.Empty : key;
        if( m_StringsList == null )
        {
            Debudge.LogWarning( MODULE_KEY, "No file loaded!" );
            return stringToUse;
		}
        else
        {
            // Precedence, for language "FR" and key "PLAY": override "FR_PLAY", then override
            // "PLAY", then table "PLAY_" plus the upper-cased global identifier, then
            // "PLAY_GOOGLEPLAY", "PLAY_ANDROID" and "PLAY". If none exists, the key itself is
            // returned.
            string scopedKey = string.Format( LANGUAGE_KEY_FORMAT, m_Language, key );
            if (m_Configuration != null && m_Configuration.Overrides.ContainsKey(scopedKey))
            {
                stringToUse = m_Configuration.Overrides[scopedKey];
            }
            else if( m_Configuration != null && m_Configuration.Overrides.ContainsKey( key ) )
            {
                stringToUse = m_Configuration.Overrides[key];
            }
            else if(!string.IsNullOrEmpty(UniqueProjectIdentifier.GlobalIdentifier) && m_StringsList.ContainsKey(key + "_" + UniqueProjectIdentifier.GlobalIdentifier.ToUpper()))
            {
                stringToUse = (string)m_StringsList[key + "_" + UniqueProjectIdentifier.GlobalIdentifier.ToUpper()];
            }
            else if (m_StringsList.ContainsKey(key + PLATFORM_SUFFIX))
            {
                stringToUse = (string)m_StringsList[key + PLATFORM_SUFFIX];
            }
            else if (m_StringsList.ContainsKey(key + FALLBACK_SUFFIX))
            {
                stringToUse = (string)m_StringsList[key + FALLBACK_SUFFIX];
            }
            else if( m_StringsList.ContainsKey( key ) )
            {
                stringToUse = (string)m_StringsList[key];
            }
            else
            {
				Debudge.LogWarningFormat( MODULE_KEY, "String not found for key: {0}", key );
			}
		}
        // Replacing space control characters with zero-width spaces.
        stringToUse = stringToUse.Replace(LocalizationCharacters.SPACE_CONTROL, LocalizationCharacters.ZERO_WIDTH_SPACE);
        // The marker replacement runs on every path, including the returned key, so
        // LocalizedTextUtility can wrap the text on zero-width spaces.
        return stringToUse;
	}

	/// <summary>
	/// Adds to the current table without clearing it, and same-named keys are replaced. The next
	/// LoadStrings clears these entries.
	/// </summary>
	public void AddStringsFromLocalizedXMLFile( TextAsset xmlTextAsset )
    {
		AddStringsFromLocalizedXMLFile( xmlTextAsset.text );
	}
	
	public void AddStringsFromLocalizedXMLFile( string xmlFile )
    {
		if( m_StringsList == null )
        {
			m_StringsList = new Hashtable();
		}
		
		LoadKeyValuePairs( xmlFile );
	}
	
	/// <summary>
	/// Maps a SystemLanguage to a folder code, and any unlisted language maps to "EN".
	/// detectedLanguageCode only matters for generic Chinese: "ZH-HANT" or "ZH_HANT" gives
	/// "ZH_HANT", and anything else gives "ZH".
	/// </summary>
	public string GetLanguageCodeFromSystemLanguage( SystemLanguage language, string detectedLanguageCode = "" )
	{
		string retVal = string.Empty;
				
		switch ( language )
		{
			case SystemLanguage.Arabic: 			retVal = "AR"; 	 	break;
			case SystemLanguage.ChineseSimplified: 	retVal = "ZH";	 		break;	
			case SystemLanguage.ChineseTraditional: retVal = "ZH_HANT";	 	break;
			case SystemLanguage.Chinese: 			retVal = (detectedLanguageCode == "ZH-HANT" || detectedLanguageCode == "ZH_HANT") ? "ZH_HANT" : "ZH"; 	 	break;
			case SystemLanguage.Danish: 			retVal = "DA"; 	 	break;
			case SystemLanguage.Dutch: 				retVal = "NL"; 	 	break;
			case SystemLanguage.English: 			retVal = DEFAULT; 	break;
			case SystemLanguage.French: 			retVal = "FR"; 	 	break;
			case SystemLanguage.German: 			retVal = "DE"; 	 	break;
			case SystemLanguage.Indonesian: 		retVal = "ID"; 	 	break;
			case SystemLanguage.Italian: 			retVal = "IT"; 	 	break;
			case SystemLanguage.Japanese: 			retVal = "JA"; 	 	break;
			case SystemLanguage.Korean: 			retVal = "KO"; 	 	break;
			case SystemLanguage.Polish:				retVal = "PL";	 	break;
			case SystemLanguage.Portuguese: 		retVal = "PT"; 	 	break;
			case SystemLanguage.Russian: 			retVal = "RU"; 	 	break;
			case SystemLanguage.Spanish: 			retVal = "ES"; 	 	break;
			case SystemLanguage.Swedish: 			retVal = "SV"; 	 	break;
			case SystemLanguage.Turkish:			retVal = "TR"; 	 	break;
			case SystemLanguage.Unknown: 			retVal = DEFAULT; 	break;
			default: 								retVal = DEFAULT; 	break;
		}

		return retVal;
    }

    // - Configuration ------------------------------------------------------------------------
    private void LoadConfiguration()
    {
        // Runs only once, so later calls keep the first loaded configuration.
        if (m_Configuration == null)
        {
            m_Configuration = TelraTia.Configurations.DynamicConfiguration.Create<LocalizationManagerConfiguration>();
            m_Configuration.Load();
        }
    }

    // - Localization Service ------------------------------------------------------------
    private void SetupLocalization()
    {
        // Get language code and translate it into our library:
        string locale = HardwareManager.Instance.HardwareLocale;
        string hardwareLanguage = HardwareManager.Instance.HardwareLanguage;

        // The custom values replace the hardware locale and dialect only while the flag is set.
        if (UseCustomLocale)
        {
            locale = CustomLocale;
            hardwareLanguage = CustomLocaleDialect;
        }
        string parsedLocale = locale;
        string parsedCountryCode = locale;
        // Splits at the last underscore: "pt_BR" gives language "PT" and country "BR". Without an
        // underscore both stay the whole locale, neither upper-cased.
        int parsedLocaleLength = locale.LastIndexOf("_");

        // Setup locale and country code
        if (parsedLocaleLength >= 0)
        {
            parsedLocale = locale.Substring(0, parsedLocaleLength).ToUpper();
            parsedCountryCode = locale.Substring(parsedLocaleLength + 1).ToUpper();
        }

        // Example: a dialect of "zh-hk" matches "ZH-HK", which gives language "ZH-HANT" and
        // country "HK", saves CustomLocale "ZH-HANT_HK", and makes generic Chinese resolve to
        // "ZH_HANT" below. These saves happen even when UseCustomLocale is false.
        if (LANGUAGE_DIALECT_OVERRIDE.ContainsKey(hardwareLanguage.ToUpper()))
        {
            // We have an override
            parsedLocale = LANGUAGE_DIALECT_OVERRIDE[hardwareLanguage.ToUpper()].LanguageCode;
            parsedCountryCode = LANGUAGE_DIALECT_OVERRIDE[hardwareLanguage.ToUpper()].CountryCode;
            CustomLocale = LANGUAGE_DIALECT_OVERRIDE[hardwareLanguage.ToUpper()].Locale;
            CustomLocaleDialect = parsedLocale;
        }

        // XML Load
        m_BaseLanguageFallback = string.Empty;
        // The code comes from the stored SystemLanguage, and parsedLocale only decides between
        // simplified and traditional Chinese.
        m_Language = GetLanguageCode(parsedLocale);

        // Find out if we have that language supported in our localized XMLs:
        string filePath = PATH + SETTING_FILE;
        // Without the settings file, m_BaseLanguage keeps its previous value and m_Language stays
        // the mapped code.
        TextAsset tempTextAsset = Resources.Load(filePath) as TextAsset;
        if (tempTextAsset != null)
        {
            SecurityParser parser;
            SecurityElement element;

            parser = new SecurityParser();
            parser.LoadXml(tempTextAsset.text);
            element = parser.ToXml();

            // Searching only the languages layer
            bool languageIsFound = false;
            if (element.Children != null)
            {
                int childrenIndex = 0;
                foreach (SecurityElement languageChild in element.Children)
                {
                    // The first child is always a default. Any child with default="true" is one as
                    // well, and a later default overwrites an earlier one. bool.Parse throws on
                    // values other than true or false.
                    bool isDefault = childrenIndex == 0 || (!string.IsNullOrEmpty(languageChild.Attribute("default")) && bool.Parse(languageChild.Attribute("default")));

                    string fallback = !string.IsNullOrEmpty(languageChild.Attribute("fallback")) ? languageChild.Attribute("fallback") : "";
                    // Assigned for every child, including those whose tag is not "lang", so its
                    // final value depends on where the loop stops.
                    m_BaseLanguage = languageChild.Attribute("code");
                    languageIsFound = m_BaseLanguage == m_Language;

                    if (languageChild.Tag == "lang")
                    {
                        if (languageIsFound || isDefault)
                        {
                            if (isDefault)
                            {
                                m_DefaultLanguage = m_BaseLanguage;
                            }
                            if (!string.IsNullOrEmpty(fallback))
                            {
                                m_BaseLanguageFallback = fallback;
                            }

                            if (languageChild.Children != null)
                            {
                                foreach (SecurityElement levelTwoChild in languageChild.Children)
                                {
                                    string levelTwoTag = levelTwoChild.Tag;
                                    string levelTwoText = levelTwoChild.Text;
                                    // Within a matched or default entry, a defaultcode child
                                    // replaces the code, and a country child matching the parsed
                                    // country replaces it again and stops the inner scan.
                                    if (levelTwoTag == "defaultcode")
                                    {
                                        if (isDefault)
                                        {
                                            m_DefaultLanguage = levelTwoText;
                                        }
                                        if (languageIsFound)
                                        {
                                            m_Language = levelTwoText;
                                        }
                                    }
                                    // The country attribute must match the upper-cased country
                                    // code exactly, so a locale without an underscore only matches
                                    // when the whole locale string equals the attribute.
                                    if (levelTwoTag == "country" && levelTwoChild.Attribute("code") == parsedCountryCode)
                                    {
                                        if (isDefault)
                                        {
                                            m_DefaultLanguage = levelTwoText;
                                        }
                                        if (languageIsFound)
                                        {
                                            m_Language = levelTwoText;
                                        }
                                        break;
                                    }
                                }
                            }
                            // The first matching lang entry wins, and later entries are not read.
                            if (languageIsFound)
                            {
                                break;
                            }
                        }
                    }

                    childrenIndex++;
                }
            }

            // No match: both codes fall back to the default. With settings EN (first) and FR and a
            // German device, "DE" is not found, so both become "EN".
            if (!languageIsFound && !string.IsNullOrEmpty(m_DefaultLanguage))
            {
                m_BaseLanguage = m_DefaultLanguage;
                m_Language = m_DefaultLanguage;
            }
        }
	}

    // - String loading -----------------------------------------------------------------
    private void LoadStrings()
    {
		// Clearing drops the previous language's strings and also anything added through
		// AddStringsFromLocalizedXMLFile.
		if( m_StringsList != null )
        {
			m_StringsList.Clear();
		}
		else
        {
			m_StringsList = new Hashtable();
		}

		// Step 1:	Load the base language: (to load all useful variables)
		LoadStrings( m_BaseLanguage );

		// Step 2:	Load the device language: (and override all possibly already loaded strings)
		if( m_Language != m_BaseLanguage )
        {
			// Loaded second so that its values replace the base ones; with base "PT" and language
			// "PT-BR", PT-BR strings win over PT.
			LoadStrings( m_Language, false );
		}
	}
	
	private void LoadStrings( string language, bool overwriteVerbose = true )
    {
        // Tries PATH + language + "/Strings", then the first two letters ("PT-BR" becomes "PT"),
        // then the EN strings.
        string stringsTestFilePath = PATH + language + "/" + FILE;
        TextAsset strings = Resources.Load( stringsTestFilePath ) as TextAsset;

        // If the file doesn't exist in xmlTextAsset we try the first two letters of the language (e.g. pt instead of pt-BR)
        // Implemented for supporting multiple API standards of Android and iOS which uses ISO-639-1 language code with ISO-3166
        // country codes for specific locale and the BCP47 language code with ISO-3166 country codes as defined by part 2
        if ( strings == null && language.Length > 2 )
        {
            string twoLetterLanguage = language.Substring( 0, 2 );
            string twoLetterLanguagePath = PATH + twoLetterLanguage + "/" + FILE;
            strings = Resources.Load( twoLetterLanguagePath ) as TextAsset;
        }

        // If we haven't found the language strings, we should go with english as per our default earlier.
        if ( strings == null )
        {
            string englishPath = "XML/LocalizedStrings/EN/Strings";
            strings = Resources.Load( englishPath ) as TextAsset;
        }

        // Every other asset in the full-code folder is loaded first, excluding the main strings
        // asset. The two-letter or EN fallback is not part of that folder, so it is never skipped
        // here.
        object[] textAssetArray = Resources.LoadAll( PATH + language );

        if ( textAssetArray != null && textAssetArray.Length > 0 )
        {
            foreach ( TextAsset asset in textAssetArray )
            {
                if ( asset != null )
                {
                    if ( strings != null )
                    {
                        if ( asset != strings )
                        {
                            LoadKeyValuePairs( asset, overwriteVerbose );
                        }
                    }
                    else
                    {
                        LoadKeyValuePairs( asset, overwriteVerbose );
                    }
                }
            }
        }

        // The main strings file is loaded last, so its values replace any duplicate keys from
        // sibling files in the folder.
        LoadKeyValuePairs( strings, overwriteVerbose );
    }

	// - Private class methods ----------------------------------------------------------
    private string GetLanguageCode(string detectedLanguageCode)
    {
        // Depends on m_CurrentSystemLanguage already holding the new language.
        return GetLanguageCodeFromSystemLanguage(m_CurrentSystemLanguage, detectedLanguageCode);
    }

    /// <summary>
    /// Null text is ignored. Each LocalizedString needs both Key and Value children, a missing
    /// Value text becomes empty, and literal backslash-n sequences become real newlines.
    /// </summary>
    private void LoadKeyValuePairs(string xmlText, bool overwriteVerbose = true)
    {
        if (xmlText != null)
        {
            // use xmlText as your XML file
            SecurityParser parser = new SecurityParser();
            parser.LoadXml(xmlText);
            SecurityElement element = parser.ToXml();

            // Starts at -1 and passes the index by reference to each GetNextElementWithTag call in
            // the loop below.
            int index = -1;
            SecurityElement localizedString = element.GetNextElementWithTag("LocalizedString", ref index);
            if (localizedString != null)
            {
                SecurityElement key;
                do
                {
                    // Get the key for the pair
                    key = localizedString.SearchForChildByTag("Key");
                    SecurityElement value = localizedString.SearchForChildByTag("Value");
                    if (key != null && value != null)
                    {
                        string keyString = key.Text;
                        // Parse the string value and convert \n to usable new lines
                        string valueString = value.Text ?? string.Empty;
                        if (!string.IsNullOrEmpty(valueString))
                        {
                            valueString = valueString.Replace("\\n", "\n");
                        }

                        // Check if the string exists in the list
                        if (m_StringsList.ContainsKey(keyString))
                        {
                            // Remove followed by Add overwrites, so the last loaded file decides
                            // the value of a duplicate key.
                            m_StringsList.Remove(keyString);
                            m_StringsList.Add(keyString, valueString);
                        }
                        else
                        {
                            m_StringsList.Add(keyString, valueString);
                        }
                    }

                    localizedString = element.GetNextElementWithTag("LocalizedString", ref index);
                } while (localizedString != null);
            }
        }
    }
    
    /// <summary>
    /// Loads the asset's text through the string overload.
    /// </summary>
    private void LoadKeyValuePairs(TextAsset xmlTextAsset, bool overwriteVerbose = true)
    {
		LoadKeyValuePairs( xmlTextAsset.text, overwriteVerbose );
	}
}
