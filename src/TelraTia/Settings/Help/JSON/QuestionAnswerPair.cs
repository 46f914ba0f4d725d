/*
 * Holds one FAQ item parsed from a Hashtable: its question, its answer and the platform tags it
 * applies to.
 */
using System.Collections;
using System.Collections.Generic;

namespace TelraTia.Settings.Help.JSON
{
    public class QuestionAnswerPair
    {
        #region Keys
        private static class Keys
        {
            public const string ANSWER = "Answer";

            public const string PLATFORMS = "Platforms";

            public const string QUESTION = "Question";
        }
        #endregion

        #region PubicMethods
        /// <summary>
        /// hashtable must not be null. A missing or non-string Answer or Question becomes an empty
        /// string. Platforms must be an ArrayList of strings: null or empty items are dropped, and
        /// a non-string item throws InvalidCastException.
        /// </summary>
        public QuestionAnswerPair( Hashtable hashtable )
        {
            m_Answer = (hashtable[Keys.ANSWER] as string) ?? string.Empty;
            m_Question = (hashtable[Keys.QUESTION] as string) ?? string.Empty;

            var platforms = hashtable[Keys.PLATFORMS] as ArrayList;
            if ( platforms != null )
            {
                foreach ( string platform in platforms )
                {
                    if ( !string.IsNullOrEmpty( platform ) )
                    {
                        m_Platforms.Add( platform );
                    }
                }
            }
        }
        #endregion

        #region Properties
        public List<string> Platforms
        {
            get { return m_Platforms; }
            set { m_Platforms = value; }
        }

        public string Answer
        {
            get { return m_Answer; }
            set { m_Answer = value; }
        }

        public string Question
        {
            get { return m_Question; }
            set { m_Question = value; }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Starts empty, so Platforms is never null unless the setter assigns null.
        /// </summary>
        private List<string> m_Platforms = new List<string>();

        private string m_Answer;

        private string m_Question;
        #endregion
    }
}
