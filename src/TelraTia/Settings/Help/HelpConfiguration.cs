/*
 * Reads the "Help" JSON configuration into a FAQ link and a question-to-answer map. LoadContent
 * loads the HelpAndFaqUrl table into the LocalizedUrl field and rebuilds HowToPlay from the
 * HowToPlay array. Each item in that array becomes a QuestionAnswerPair, which is kept only if it
 * lists one of PLATFORM_KEYWORDS and has both a question and an answer. A missing URL table leaves
 * the link at its previous value.
 */
using TelraTia.Configurations;
using TelraTia.Configurations.JSON;
using TelraTia.JsonUtilities;
using TelraTia.Settings.Help.JSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TelraTia.Settings.Help
{
    [CreateAssetMenu( fileName = "HelpConfiguration", menuName = "ScriptableObjects/Settings/HelpConfiguration" )]
    public class HelpConfiguration : SwrveDynamicConfiguration
    {
        #region Constants
        private const string DEBUG_TAG = "AppSettings";
        private const string CONFIG_FILENAME = "Help";
        #endregion

        #region Defaults
        /// <summary>
        /// m_HelpAndFaqUrl starts as HELP_AND_FAQ_URL, and LoadContent calls Load on that field
        /// when the URL table is present.
        /// </summary>
        public static class Defaults
        {
            public static readonly LocalizedUrl HELP_AND_FAQ_URL = new LocalizedUrl();

            public static readonly ArrayList HOW_TO_PLAY = new ArrayList();
        }
        #endregion

        #region Keys
        private static class Keys
        {
            #region Constants
            public const string HELP_AND_FAQ_URL = "HelpAndFaqUrl";

            public const string HOW_TO_PLAY = "HowToPlay";
            #endregion
        }
        #endregion
        #region Platforms
        private static class Platforms
        {
            #region Constants
            public const string AMAZON = "AMAZON";

            public const string ANDROID = "ANDROID";

            public const string GOOGLEPLAY = "GOOGLEPLAY";

            public const string IOS = "IOS";

            public const string TVOS = "TVOS";
            #endregion
        }
        #endregion

        #region Properties
        public IDictionary<string, string> HowToPlay
        {
            get { return m_HowToPlay; }
        }

        public string HelpAndFaqUrl
        {
            get { return m_HelpAndFaqUrl.Url; }
        }

        protected override string Key
        {
            get { return CONFIG_FILENAME; }
        }
        #endregion

        #region Fields
        /// <summary>
        /// The platform tags an FAQ entry must list to be kept. Matching is exact and
        /// case-sensitive, so "Android" does not match "ANDROID", and the other Platforms constants
        /// are not in this list.
        /// </summary>
        private static readonly string[] PLATFORM_KEYWORDS = new string[]
        {
            Platforms.GOOGLEPLAY,
            Platforms.ANDROID
        };

        private IDictionary<string, string> m_HowToPlay = new Dictionary<string, string>();

        private LocalizedUrl m_HelpAndFaqUrl = Defaults.HELP_AND_FAQ_URL;
        #endregion

        #region Methods

        protected override void LoadFromJsonFile( JSONFile jsonFile )
        {
            if ( jsonFile != null )
            {
                LoadContent( jsonFile );
            }
        }

        /// <summary>
        /// Returns true for a null pair. Otherwise the pair needs at least one PLATFORM_KEYWORDS
        /// tag plus a non-empty answer and question: Platforms ["IOS","ANDROID"] passes, while
        /// ["IOS"] or an empty list fails.
        /// </summary>
        private static bool ShouldShowQuestionAnswerPair( QuestionAnswerPair faq )
        {
            bool shouldShow = true;

            if ( faq != null )
            {
                var platforms = faq.Platforms;

                bool showPlatform = false;
                for ( int i = 0 ; i < HelpConfiguration.PLATFORM_KEYWORDS.Length ; ++i )
                {
                    string platform = HelpConfiguration.PLATFORM_KEYWORDS[i];
                    if ( platforms != null && !String.IsNullOrEmpty( platform ) )
                    {
                        showPlatform |= platforms.Contains( platform );
                    }
                }

                shouldShow &= showPlatform;
                shouldShow &= !String.IsNullOrEmpty( faq.Answer );
                shouldShow &= !String.IsNullOrEmpty( faq.Question );
            }

            return shouldShow;
        }

        /// <summary>
        /// With a null file or null Values nothing changes. When Values is present, HowToPlay is
        /// always replaced, so a file without that array leaves it empty.
        /// </summary>
        private void LoadContent( JSONFile jsonFile )
        {
            if ( jsonFile != null )
            {
                var configEntries = jsonFile.Values;
                if ( configEntries != null )
                {
                    // Load: Help and FAQ website URL.
                    var helpAndFaqUrlHashtable = configEntries.GetValue<Hashtable>( Keys.HELP_AND_FAQ_URL );
                    if ( helpAndFaqUrlHashtable != null )
                    {
                        m_HelpAndFaqUrl.Load( helpAndFaqUrlHashtable );
                    }

                    // Load: How to play question and answer pairs.
                    m_HowToPlay = LoadHowToPlay( configEntries );
                }
            }
        }

        /// <summary>
        /// Builds a fresh dictionary keyed by question text; nothing is merged with the previous
        /// map.
        /// </summary>
        private IDictionary<string, string> LoadHowToPlay( Hashtable configEntries )
        {
            var list = new Dictionary<string, string>();

            if ( configEntries != null )
            {
                var howToPlayEntries = configEntries.GetValue<ArrayList>( Keys.HOW_TO_PLAY );
                if ( howToPlayEntries != null )
                {
                    // The foreach casts each array element to Hashtable, so a non-Hashtable
                    // element throws InvalidCastException; null elements are skipped below.
                    foreach ( Hashtable faqHashtable in howToPlayEntries )
                    {
                        if ( faqHashtable != null )
                        {
                            // Prepack the question & answer pairs.
                            var entry = new QuestionAnswerPair( faqHashtable );
                            if ( entry != null )
                            {
                                if ( HelpConfiguration.ShouldShowQuestionAnswerPair( entry ) )
                                {
                                    string question = entry.Question;
                                    // When two kept pairs share a question, the first answer wins
                                    // and later ones only log a warning.
                                    if ( !list.ContainsKey( question ) )
                                    {
                                        list.Add( question, entry.Answer );
                                    }
                                    else
                                    {
                                        Debudge.LogWarningFormat( DEBUG_TAG, "Attempted to add the same {0} twice. Check your Help.json file for conflicts.", question );
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return list;
        }
        #endregion
    }
}
