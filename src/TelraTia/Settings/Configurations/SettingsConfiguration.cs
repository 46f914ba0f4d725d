/*
 * Holds the settings-menu configuration: inspector-set prefabs, flow action names and preference
 * keys, plus values read from a JSON settings file such as languages, legal and social URLs and a
 * list of disabled menu sections. Load runs the base loading, then creates and loads five
 * sub-configurations for credits, help, privacy policy, user agreement and help-and-FAQ text, and
 * finally pushes the preference keys into the static UserPreferences. LoadFromJsonFile updates a
 * field only when its key is present, except the disabled-section set, which it rebuilds each
 * time. The text properties read the sub-configurations on each access, and their Updated events
 * are relayed through this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using TelraTia.JsonUtilities;
using TelraTia.Configurations;
using TelraTia.Configurations.JSON;
using TelraTia.Settings.Credits;
using TelraTia.Settings.Help;
using TelraTia.Settings.LocalizedTextFile;

namespace TelraTia.Settings.Configurations {
    [CreateAssetMenu(fileName = "SettingsConfiguration", menuName = "ScriptableObjects/Settings/SettingsConfiguration", order = 0)]
    public class SettingsConfiguration : SwrveDynamicConfiguration {
        /// <summary>
        /// Selects which URL GetUrl returns; NONE, and any value without a case in GetUrl, yields
        /// an empty string.
        /// </summary>
        public enum eUrlType {
            NONE,
            LANDANO,
            FACEBOOK,
            MORE_APPS,
            MORE_FAQ,
            PRIVACY_POLICY,
            USER_AGREEMENT,
            YOUTUBE
        }

        private const string CONFIG_FILENAME = "Settings";
        private const string DEBUG_TAG = "NorneFen";

        /// <summary>
        /// Identifiers checked by IsSectionEnabled; the same strings can appear in the JSON
        /// DisabledSections array or in CustomDisabledSectionIds to hide a section.
        /// </summary>
        public static class SectionIds {
            public const string ADVERTISEMENTS = "ADVERTISEMENTS";
            public const string AUDIO = "AUDIO";
            public const string AUDIO_MUSIC = "AUDIO_MUSIC";
            public const string AUDIO_VOICEOVERS = "AUDIO_VOICEOVERS";
            public const string CREDITS = "CREDITS";
            public const string HELP_AND_FAQ = "HELP_AND_FAQ";
            public const string HOW_TO_PLAY = "HOW_TO_PLAY";
            public const string LANGUAGE = "LANGUAGE";
            public const string MORE_LANDANO = "MORE_LANDANO";
            public const string PRIVACY_POLICY = "PRIVACY_POLICY";
            public const string RATE_THIS_APP = "RATE_THIS_APP";
            public const string RESET = "RESET";
            public const string RESTORE_PURCHASES = "RESTORE_PURCHASES";
            public const string STORE = "STORE";
            public const string SOCIAL_NETWORKING = "SOCIAL_NETWORKING";
            public const string SOCIAL = "SOCIAL";
            public const string SOCIAL_FACEBOOK = "SOCIAL_FACEBOOK";
            public const string SOCIAL_WEBSITE = "SOCIAL_WEBSITE";
            public const string SOCIAL_YOUTUBE = "SOCIAL_YOUTUBE";
            public const string USER_AGREEMENT = "USER_AGREEMENT";
            public const string VERSION = "VERSION";
        }
        /// <summary>
        /// Top-level key names looked up in the parsed JSON Hashtable; DisabledSections is read
        /// directly by LoadFromJsonFile and the rest by the grouped loader methods.
        /// </summary>
        private static class Keys {
            public const string DISABLED_SECTIONS = "DisabledSections";

            // Languages
            public const string DEFAULT_LANGUAGE = "DefaultLanguage";
            public const string SUPPORTED_LANGUAGES = "SupportedLanguages";

            // Legal
            public const string PRIVACY_POLICY = "PrivacyPolicyUrl";
            public const string USER_AGREEMENT = "UserAgreementUrl";

            // More Landano
            public const string LANDANO_URL = "LandanoUrl";
            public const string FACEBOOK_URL = "FacebookUrl";
            public const string MORE_APPS_URL = "MoreAppsUrl";
            public const string YOUTUBE_URL = "YoutubeUrl";
        }
        /// <summary>
        /// Fallback values used to initialise the serialized fields before any JSON has been read.
        /// </summary>
        private static class Defaults {
            /// <summary>
            /// Starts empty, so with no JSON every section is enabled unless
            /// CustomDisabledSectionIds lists it.
            /// </summary>
            public static readonly HashSet<string> DISABLED_SECTIONS = new HashSet<string>();

            // Language
            public const string DEFAULT_LANGUAGE = "EN-US";
            /// <summary>
            /// m_SupportedLanguages copies this list into a new one, so clearing that field on load
            /// leaves this default untouched.
            /// </summary>
            public static readonly List<string> SUPPORTED_LANGUAGES = new List<string>() { DEFAULT_LANGUAGE, "FR-CA" };

            // Legal
            public static readonly LocalizedUrl PRIVACY_POLICY = new LocalizedUrl();
            public static readonly LocalizedUrl USER_AGREEMENT = new LocalizedUrl();

            // More Landano
            public static readonly PlatformSpecificUrl LANDANO_URL = new PlatformSpecificUrl();
            public static readonly string FACEBOOK_URL = string.Empty;
            public static readonly PlatformSpecificUrl MORE_APPS_URL = new PlatformSpecificUrl();
            public static readonly string YOUTUBE_URL = string.Empty;
        }

        #region Inspector Fields
        [Header("Store")]
        [SerializeField]
        private GameObject m_StoreBannerImagePrefab;
        [SerializeField]
        private GameObject m_StoreBannerTextPrefab;
        [SerializeField]
        private Material m_StoreBannerBackgroundMaterial;
        /// <summary>
        /// Static, so one handler is shared by every instance of this configuration, and Unity does
        /// not save it with the asset.
        /// </summary>
        private static ResetHandler m_ResetHandler;

        [Header("Flow")]
        [SerializeField]
        private string m_AgeGateFlowAction = "GO_TO_AGE_GATE";
        [SerializeField]
        private string m_HomeButtonFlowAction = "CLOSE";
        [SerializeField]
        private string m_StoreFlowAction = "GO_TO_STORE";

        /// <summary>
        /// HideInInspector keeps these fields serialized but out of the default inspector;
        /// LoadFromJsonFile overwrites them when the JSON holds the matching key.
        /// </summary>
        [Header("Language")]
        [SerializeField]
        [HideInInspector]
        private string m_DefaultLanguage = Defaults.DEFAULT_LANGUAGE;
        [SerializeField]
        [HideInInspector]
        private List<string> m_SupportedLanguages = new List<string>(Defaults.SUPPORTED_LANGUAGES);

        [Header("More Landano")]
        [SerializeField]
        [HideInInspector]
        private PlatformSpecificUrl m_MoreAppsUrl = Defaults.MORE_APPS_URL;

        [SerializeField]
        [HideInInspector]
        private PlatformSpecificUrl m_LandanoUrl = Defaults.LANDANO_URL;

        [SerializeField]
        [HideInInspector]
        private string m_FacebookUrl = Defaults.FACEBOOK_URL;

        [SerializeField]
        [HideInInspector]
        private string m_YoutubeUrl = Defaults.YOUTUBE_URL;

        [Header("Legal")]
        [SerializeField]
        [HideInInspector]
        private LocalizedUrl m_PrivacyPolicyUrl = Defaults.PRIVACY_POLICY;
        [SerializeField]
        [HideInInspector]
        private LocalizedUrl m_UserAgreementUrl = Defaults.USER_AGREEMENT;

        /// <summary>
        /// SetUserPreferenceKeys copies these into the static UserPreferences keys at the end of
        /// Load, so changing them afterwards has no effect until the next Load.
        /// </summary>
        [Header("User Preference Keys")]
        [SerializeField]
        private string m_MobileDataPreferenceKey = "MobileDataEnabled";
        [SerializeField]
        private string m_MusicPreferenceKey = "MusicEnabled";

        [Tooltip("This defaults to \"VoiceoversEnabled\" for a reason. See comments for details.")]
        [SerializeField]
        /* Tricky, this configuration may be shared across multiple games. The above comment can symbolize what
		 the setting can mean in certain circumstances, not necessarily defined here in the code.*/
        private string m_SoundEffectsPreferenceKey = "SoundEffectsEnabled";
        [SerializeField]
        private string m_VoiceoversPreferenceKey = "VoiceoversEnabled";

        [Header("Custom Prefabs")]
        [Tooltip("Names of buttons are expected to be \"Row##\" where ## is desired row placement")]
        [SerializeField]
        private List<GameObject> m_CustomButtons = new List<GameObject>();
        #endregion

        #region Private Members
        /// <summary>
        /// Static and never cleared by LoadFromJsonFile, so ids added here at runtime stay disabled
        /// across JSON reloads and apply to every instance.
        /// </summary>
        private static HashSet<string> m_CustomDisabledSectionsIds = new HashSet<string>();

        /* Do not serialize these. They are references to files that this configuration
         * will navigate to.
         **/
        private CreditsConfiguration m_CreditsConfiguration;
        private HelpConfiguration m_HelpConfiguration;
        private PrivacyPolicyConfiguration m_PrivacyPolicyConfiguration;
        private UserAgreementConfiguration m_UserAgreementConfiguration;
        private HelpAndFaqConfiguration m_HelpAndFaqConfiguration;

        /// <summary>
        /// Starts as a copy of the empty default and is rebuilt from the JSON DisabledSections
        /// array on each LoadFromJsonFile.
        /// </summary>
        private HashSet<string> m_DisabledSectionIds = new HashSet<string>(Defaults.DISABLED_SECTIONS);
        #endregion

        public static ResetHandler ResetHandler {
            get {
                return m_ResetHandler;
            }
            set {
                m_ResetHandler = value;
            }
        }

        public static HashSet<string> CustomDisabledSectionIds {
            get {
                return m_CustomDisabledSectionsIds;
            }
        }

        public GameObject StoreBannerImagePrefab {
            get {
                return m_StoreBannerImagePrefab;
            }
        }

        public GameObject StoreBannerTextPrefab {
            get {
                return m_StoreBannerTextPrefab;
            }
        }

        public Material StoreBannerBackgroundMaterial {
            get {
                return m_StoreBannerBackgroundMaterial;
            }
        }

        /// <summary>
        /// Built on every read through GetHowToPlay; gives an empty dictionary when no help
        /// configuration exists.
        /// </summary>
        public IDictionary<string, string> HowToPlay {
            get {
                return GetHowToPlay();
            }
        }

        /// <summary>
        /// Returns an array copy, so callers cannot change the stored list; the array is
        /// fixed-size, and Add on it throws NotSupportedException.
        /// </summary>
        public IList<string> Languages {
            get {
                return m_SupportedLanguages.ToArray();
            }
        }

        public string AgeGateFlowAction {
            get {
                return m_AgeGateFlowAction;
            }
        }

        public string HomeButtonFlowAction {
            get {
                return m_HomeButtonFlowAction;
            }
            set {
                m_HomeButtonFlowAction = value;
            }
        }

        /// <summary>
        /// Each text property below reads its sub-configuration on every access, so it reflects the
        /// latest load and is empty before Load has created that sub-configuration.
        /// </summary>
        public string Credits {
            get {
                return GetCredits();
            }
        }

        public string PrivacyPolicyTitle {
            get {
                return GetPrivacyPolicyTitle();
            }
        }

        public string PrivacyPolicy {
            get {
                return GetPrivacyPolicy();
            }
        }

        public string UserAgreementTitle {
            get {
                return GetUserAgreementTitle();
            }
        }

        public string UserAgreement {
            get {
                return GetUserAgreement();
            }
        }

        public string HelpAndFaqTitle {
            get {
                return GetHelpAndFaqTitle();
            }
        }

        public string HelpAndFaq {
            get {
                return GetHelpAndFaq();
            }
        }

        public string DefaultLanguage {
            get {
                return m_DefaultLanguage;
            }
        }

        public string MobileDataPreferenceKey {
            get {
                return m_MobileDataPreferenceKey;
            }
        }

        public string MusicPreferenceKey {
            get {
                return m_MusicPreferenceKey;
            }
        }

        public string SoundEffectsPreferenceKey {
            get {
                return m_SoundEffectsPreferenceKey;
            }
        }

        public string StoreFlowAction {
            get {
                return m_StoreFlowAction;
            }
        }

        public string VoiceoversPreferenceKey {
            get {
                return m_VoiceoversPreferenceKey;
            }
        }

        public List<GameObject> CustomButtons {
            get {
                return m_CustomButtons;
            }
        }

        /// <summary>
        /// Returns CONFIG_FILENAME as the key the base class asks for.
        /// </summary>
        protected override string Key {
            get {
                return CONFIG_FILENAME;
            }
        }

        #region Unity Lifecycle Methods
        /// <summary>
        /// Loading here creates the sub-configurations; OnEnable only subscribes to those that
        /// already exist.
        /// </summary>
        private void Awake() {
            Load();
        }

        /// <summary>
        /// Subscribes OnConfigurationUpdated to each existing sub-configuration's Updated event;
        /// the null checks skip any that Load has not created yet, and those are not subscribed
        /// until OnEnable runs again.
        /// </summary>
        protected override void OnEnable() {
            base.OnEnable();

            if (m_CreditsConfiguration != null) {
                m_CreditsConfiguration.Updated += OnConfigurationUpdated;
            }

            if (m_HelpConfiguration != null) {
                m_HelpConfiguration.Updated += OnConfigurationUpdated;
            }

            if (m_PrivacyPolicyConfiguration != null) {
                m_PrivacyPolicyConfiguration.Updated += OnConfigurationUpdated;
            }

            if (m_UserAgreementConfiguration != null) {
                m_UserAgreementConfiguration.Updated += OnConfigurationUpdated;
            }

            if (m_HelpAndFaqConfiguration != null) {
                m_HelpAndFaqConfiguration.Updated += OnConfigurationUpdated;
            }
        }

        /// <summary>
        /// Mirrors OnEnable, removing the same handler so a disabled configuration stops relaying
        /// sub-configuration updates.
        /// </summary>
        protected override void OnDisable() {
            base.OnDisable();

            if (m_CreditsConfiguration != null) {
                m_CreditsConfiguration.Updated -= OnConfigurationUpdated;
            }

            if (m_HelpConfiguration != null) {
                m_HelpConfiguration.Updated -= OnConfigurationUpdated;
            }

            if (m_PrivacyPolicyConfiguration != null) {
                m_PrivacyPolicyConfiguration.Updated -= OnConfigurationUpdated;
            }

            if (m_UserAgreementConfiguration != null) {
                m_UserAgreementConfiguration.Updated -= OnConfigurationUpdated;
            }

            if (m_HelpAndFaqConfiguration != null) {
                m_HelpAndFaqConfiguration.Updated -= OnConfigurationUpdated;
            }
        }
        #endregion

        /// <summary>
        /// Maps the enum to a stored value: the platform-specific and localized objects give their
        /// Url, the Facebook and YouTube fields are plain strings, and MORE_FAQ comes from the help
        /// configuration or its default. Example: GetUrl(eUrlType.FACEBOOK) returns m_FacebookUrl
        /// as last read from the FacebookUrl key.
        /// </summary>
        public string GetUrl(eUrlType type) {
            string url = string.Empty;
            switch (type) {
                case eUrlType.LANDANO:
                url = m_LandanoUrl.Url;
                break;
                case eUrlType.FACEBOOK:
                url = m_FacebookUrl;
                break;
                case eUrlType.MORE_APPS:
                url = m_MoreAppsUrl.Url;
                break;
                case eUrlType.MORE_FAQ:
                url = GetMoreFaqUrl();
                break;
                case eUrlType.PRIVACY_POLICY:
                url = m_PrivacyPolicyUrl.Url;
                break;
                case eUrlType.USER_AGREEMENT:
                url = m_UserAgreementUrl.Url;
                break;
                case eUrlType.YOUTUBE:
                url = m_YoutubeUrl;
                break;
            }
            return url;
        }

        /// <summary>
        /// A null or empty id is always reported enabled. Otherwise the id must be absent from both
        /// the JSON-driven set and the static custom set; with DisabledSections ["CREDITS"],
        /// IsSectionEnabled(SectionIds.CREDITS) is false while AUDIO stays true.
        /// </summary>
        public bool IsSectionEnabled(string id) {
            bool enabled = true;
            if (m_DisabledSectionIds != null && !string.IsNullOrEmpty(id)) {
                enabled = !m_DisabledSectionIds.Contains(id);
            }
            if (enabled && CustomDisabledSectionIds != null && !string.IsNullOrEmpty(id)) {
                enabled = !CustomDisabledSectionIds.Contains(id);
            }
            return enabled;
        }

        /// <summary>
        /// Runs the base loading first, then reuses or creates and loads each of the five
        /// sub-configurations, and publishes the preference keys to UserPreferences last.
        /// </summary>
        public override void Load() {
            base.Load();
            LoadCreditsConfiguration();
            LoadHelpConfiguration();
            LoadPrivacyPolicyConfiguration();
            LoadUserAgreementConfiguration();
            LoadHelpAndFaqConfiguration();
            SetUserPreferenceKeys();
        }

        /// <summary>
        /// A null file leaves every field as it was. Otherwise the disabled set is cleared first,
        /// so sections dropped from the JSON become enabled again, and then each group of settings
        /// is read.
        /// </summary>
        protected override void LoadFromJsonFile(JSONFile jsonFile) {
            if (jsonFile != null) {
                m_DisabledSectionIds.Clear();
                Hashtable settings = jsonFile.Values;
                LoadLanguageSettings(settings);
                LoadLegalSettings(settings);
                LoadMoreNorneFen(settings);
                ArrayList sections = new ArrayList();
                // A missing DisabledSections key returns the empty list given as default, leaving
                // no section disabled. The foreach casts each entry to string, so a non-string
                // entry throws InvalidCastException, and the HashSet absorbs duplicate ids.
                sections = HashtableExtensions.GetValue<ArrayList>(settings, Keys.DISABLED_SECTIONS, sections);
                foreach (string section in sections) {
                    m_DisabledSectionIds.Add(section);
                }
            }
        }

        /// <summary>
        /// ContextMenu lets this be run from the asset's inspector menu. An existing instance is
        /// reused and CreateInstance runs only when none exists, so repeated loads keep the same
        /// object and its event subscription; the four loaders below follow the same pattern.
        /// </summary>
        [ContextMenu("Load Credits Configuration")]
        private void LoadCreditsConfiguration() {
            if (m_CreditsConfiguration == null) {
                m_CreditsConfiguration = ScriptableObject.CreateInstance<CreditsConfiguration>();
            }

            m_CreditsConfiguration.Load();
        }

        [ContextMenu("Load Help Configuration")]
        private void LoadHelpConfiguration() {
            if (m_HelpConfiguration == null) {
                m_HelpConfiguration = ScriptableObject.CreateInstance<HelpConfiguration>();
            }

            m_HelpConfiguration.Load();
        }

        [ContextMenu("Load Privacy Policy Configuration")]
        private void LoadPrivacyPolicyConfiguration() {
            if (m_PrivacyPolicyConfiguration == null) {
                m_PrivacyPolicyConfiguration = ScriptableObject.CreateInstance<PrivacyPolicyConfiguration>();
            }

            m_PrivacyPolicyConfiguration.Load();
        }

        [ContextMenu("Load User Agreement Configuration")]
        private void LoadUserAgreementConfiguration() {
            if (m_UserAgreementConfiguration == null) {
                m_UserAgreementConfiguration = ScriptableObject.CreateInstance<UserAgreementConfiguration>();
            }

            m_UserAgreementConfiguration.Load();
        }

        [ContextMenu("Load Help and FAQ Configuration")]
        private void LoadHelpAndFaqConfiguration() {
            if (m_HelpAndFaqConfiguration == null) {
                m_HelpAndFaqConfiguration = ScriptableObject.CreateInstance<HelpAndFaqConfiguration>();
            }

            m_HelpAndFaqConfiguration.Load();
        }

        private string GetCredits() {
            string credits = string.Empty;
            if (m_CreditsConfiguration != null) {
                credits = m_CreditsConfiguration.Content;
            }
            return credits;
        }

        /// <summary>
        /// Returns a new empty dictionary when the help configuration is missing, so callers can
        /// iterate without a null check.
        /// </summary>
        private IDictionary<string, string> GetHowToPlay() {
            IDictionary<string, string> howToPlay = new Dictionary<string, string>();
            if (m_HelpConfiguration != null) {
                howToPlay = m_HelpConfiguration.HowToPlay;
            }
            return howToPlay;
        }

        private string GetPrivacyPolicyTitle() {
            string privacyPolicyTitle = string.Empty;
            if (m_PrivacyPolicyConfiguration != null) {
                privacyPolicyTitle = m_PrivacyPolicyConfiguration.Title;
            }

            return privacyPolicyTitle;
        }

        private string GetPrivacyPolicy() {
            string privacyPolicy = string.Empty;
            if (m_PrivacyPolicyConfiguration != null) {
                privacyPolicy = m_PrivacyPolicyConfiguration.Text;
            }

            return privacyPolicy;
        }

        private string GetUserAgreementTitle() {
            string userAgreementTitle = string.Empty;
            if (m_UserAgreementConfiguration != null) {
                userAgreementTitle = m_UserAgreementConfiguration.Title;
            }

            return userAgreementTitle;
        }

        private string GetUserAgreement() {
            string userAgreement = string.Empty;
            if (m_UserAgreementConfiguration != null) {
                userAgreement = m_UserAgreementConfiguration.Text;
            }

            return userAgreement;
        }

        private string GetHelpAndFaqTitle() {
            string helpAndFaqTitle = string.Empty;
            if (m_HelpAndFaqConfiguration != null) {
                helpAndFaqTitle = m_HelpAndFaqConfiguration.Title;
            }

            return helpAndFaqTitle;
        }

        /// <summary>
        /// Appends the more-FAQ URL straight after the text with no separator: text "Questions? "
        /// and a URL U give "Questions? U". The result is empty when the help-and-FAQ configuration
        /// is missing, even though a default URL exists.
        /// </summary>
        private string GetHelpAndFaq() {
            string helpAndFaq = string.Empty;
            if (m_HelpAndFaqConfiguration != null) {
                helpAndFaq = m_HelpAndFaqConfiguration.Text + GetMoreFaqUrl();
            }

            return helpAndFaq;
        }

        /// <summary>
        /// Starts from HelpConfiguration's default URL and switches to HelpAndFaqUrl whenever the
        /// help configuration exists, so the default applies only before LoadHelpConfiguration has
        /// run.
        /// </summary>
        private string GetMoreFaqUrl() {
            string url = HelpConfiguration.Defaults.HELP_AND_FAQ_URL.Url;
            if (m_HelpConfiguration != null) {
                url = m_HelpConfiguration.HelpAndFaqUrl;
            }

            return url;
        }

        /// <summary>
        /// The default language keeps its current value when its key is missing. When
        /// SupportedLanguages is present it replaces the whole list instead of merging, and an
        /// empty JSON array leaves no languages; ToArray(typeof(string)) throws
        /// InvalidCastException if any entry is not a string.
        /// </summary>
        private void LoadLanguageSettings(Hashtable settings) {
            if (settings != null) {
                m_DefaultLanguage = HashtableExtensions.GetValue<string>(settings, Keys.DEFAULT_LANGUAGE, m_DefaultLanguage);
                ArrayList languages = HashtableExtensions.GetValue<ArrayList>(settings, Keys.SUPPORTED_LANGUAGES, null);
                if (languages != null) {
                    m_SupportedLanguages.Clear();
                    string[] supportedLanguages = (string[])languages.ToArray(typeof(string));
                    m_SupportedLanguages.AddRange(supportedLanguages);
                }
            }
        }

        /// <summary>
        /// Each legal URL is reloaded only when its key holds a nested table, which that URL
        /// object's Load then reads; a missing key keeps the previous URL.
        /// </summary>
        private void LoadLegalSettings(Hashtable settings) {
            if (settings != null) {
                Hashtable privacyPolicyUrl = HashtableExtensions.GetValue<Hashtable>(settings, Keys.PRIVACY_POLICY, null);
                if (privacyPolicyUrl != null) {
                    m_PrivacyPolicyUrl.Load(privacyPolicyUrl);
                }

                Hashtable userAgreementUrl = HashtableExtensions.GetValue<Hashtable>(settings, Keys.USER_AGREEMENT, null);
                if (userAgreementUrl != null) {
                    m_UserAgreementUrl.Load(userAgreementUrl);
                }
            }
        }

        /// <summary>
        /// Nested tables feed the platform-specific Landano and more-apps URLs; Facebook and
        /// YouTube are plain strings that keep their current values when their keys are absent.
        /// </summary>
        private void LoadMoreNorneFen(Hashtable settings) {
            if (settings != null) {
                Hashtable landanoUrl = HashtableExtensions.GetValue<Hashtable>(settings, Keys.LANDANO_URL, null);
                if (landanoUrl != null) {
                    m_LandanoUrl.Load(landanoUrl);
                }

                m_FacebookUrl = HashtableExtensions.GetValue<string>(settings, Keys.FACEBOOK_URL, m_FacebookUrl);
                m_YoutubeUrl = HashtableExtensions.GetValue<string>(settings, Keys.YOUTUBE_URL, m_YoutubeUrl);
                Hashtable moreAppsUrl = HashtableExtensions.GetValue<Hashtable>(settings, Keys.MORE_APPS_URL, null);
                if (moreAppsUrl != null) {
                    m_MoreAppsUrl.Load(moreAppsUrl);
                }
            }
        }

        /// <summary>
        /// Forwards the changed sub-configuration to InvokeUpdatedEvent, so listeners of this
        /// configuration learn of changes in any sub-configuration it subscribed to.
        /// </summary>
        private void OnConfigurationUpdated(DynamicConfiguration configuration) {
            InvokeUpdatedEvent(configuration);
        }

        /// <summary>
        /// Writes static UserPreferences keys, so when several settings configurations load,
        /// whichever Load runs last decides which preference keys are in use.
        /// </summary>
        private void SetUserPreferenceKeys() {
            UserPreferences.MobileDataEnabledKey = m_MobileDataPreferenceKey;
            UserPreferences.MusicEnabledKey = m_MusicPreferenceKey;
            UserPreferences.SoundEffectsEnabledKey = m_SoundEffectsPreferenceKey;
            UserPreferences.VoiceoversEnabledKey = m_VoiceoversPreferenceKey;
        }
    }
}
