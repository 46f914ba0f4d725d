/*
 * Builds one plain-text credits string from the JSON configuration whose key is "Credits".
 * LoadFromJsonFile passes the parsed file to GetContent. GetContent turns the top-level table into
 * sections, each section into teams and each team into named groups of people, then joins them
 * with blank-line spacing. The result is cached in Content, which stays empty until a non-null
 * file is loaded.
 */
using TelraTia.Configurations;
using TelraTia.Configurations.JSON;
using TelraTia.JsonUtilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace TelraTia.Settings.Credits
{
    [CreateAssetMenu( fileName = "CreditsConfiguration", menuName = "ScriptableObjects/Settings/CreditsConfiguration" )]
    public class CreditsConfiguration : SwrveDynamicConfiguration
    {
        #region Constants
        private const string CONFIG_FILENAME = "Credits";
        #endregion

        #region Properties
        public string Content
        {
            get { return m_Content; }
        }

        protected override string Key
        {
            get { return CONFIG_FILENAME; }
        }
        #endregion

        #region Fields
        private string m_Content = String.Empty;
        #endregion

        #region Methods

        /// <summary>
        /// A null file leaves the previous Content in place rather than clearing it.
        /// </summary>
        protected override void LoadFromJsonFile( JSONFile jsonFile )
        {
            if ( jsonFile != null )
            {
                m_Content = GetContent( jsonFile );
            }
        }

        /// <summary>
        /// Each non-empty section block is followed by a line holding one space, which separates
        /// sections. The final Trim removes only '\n', so that space survives at the end: "A\n \n"
        /// becomes "A\n ".
        /// </summary>
        private static string GetContent( JSONFile jsonFile )
        {
            var builder = new StringBuilder();

            if ( jsonFile != null )
            {
                var creditsEntries = jsonFile.Values;
                if ( creditsEntries != null )
                {
                    // Sections are visited in the Hashtable's enumeration order, which .NET does
                    // not tie to the order of entries in the file.
                    var sections = GetSections( creditsEntries );
                    if ( sections != null )
                    {
                        foreach ( var section in sections )
                        {
                            var titledList = section.Value;
                            if ( titledList != null )
                            {
                                string sectionContent = CreditsConfiguration.GetSectionContent( titledList );
                                if ( !String.IsNullOrEmpty( sectionContent ) )
                                {
                                    builder.AppendFormat( "{0}\n", sectionContent );
                                    builder.Append( " \n" );
                                }
                            }
                        }
                    }
                }
            }

            string content = builder.ToString();
            content = content.Trim( '\n' );
            return content;
        }

        /// <summary>
        /// For each team it writes the team name and a blank line, then for each group an optional
        /// name, one member per line and a blank line. Example: team "Art" with group "Leads"
        /// holding X and Y yields "Art\n\nLeads\nX\nY\n", because outer newlines are trimmed and
        /// exactly one '\n' is appended.
        /// </summary>
        private static string GetSectionContent( TitledList teamsSection )
        {
            var builder = new StringBuilder();

            if ( teamsSection != null )
            {
                var teams = CreditsConfiguration.GetListOfTitledLists( teamsSection );
                foreach ( var team in teams )
                {
                    if ( !String.IsNullOrEmpty( team.Name ) )
                    {
                        builder.AppendFormat( "{0}\n\n", team.Name );
                    }

                    // Each team entry must be a Hashtable; any other element type throws
                    // InvalidCastException at this foreach cast.
                    foreach ( Hashtable memberDataList in team.Entries )
                    {
                        var memberData = new TitledList( memberDataList );

                        if ( !String.IsNullOrEmpty( memberData.Name ) )
                        {
                            builder.AppendFormat( "{0}\n", memberData.Name );
                        }

                        foreach ( string member in memberData.Entries )
                        {
                            builder.AppendFormat( "{0}\n", member );
                        }

                        builder.Append( "\n" );
                    }

                    builder.Append( "\n" );
                }

                builder.Append( "\n" );
            }

            string content = builder.ToString();
            content = content.Trim( '\n' );
            content = String.Format( "{0}\n", content );

            return content;
        }

        /// <summary>
        /// Keeps only entries whose key is a non-empty string and whose value is an ArrayList, and
        /// drops the rest. Keys come from a Hashtable, so Add never meets a duplicate.
        /// </summary>
        private static IDictionary<string, TitledList> GetSections( Hashtable creditsEntries )
        {
            var sections = new Dictionary<string, TitledList>();

            foreach ( DictionaryEntry entry in creditsEntries )
            {
                string sectionTitle = entry.Key as string;
                var teams = entry.Value as ArrayList;

                if ( !String.IsNullOrEmpty( sectionTitle ) && teams != null )
                {
                    var section = new TitledList( sectionTitle, teams );
                    sections.Add( sectionTitle, section );
                }
            }

            return sections;
        }

        private static IList<TitledList> GetListOfTitledLists( TitledList section )
        {
            var list = new List<TitledList>();

            if ( section != null )
            {
                foreach ( Hashtable titledListHashtable in section.Entries )
                {
                    var titledList = new TitledList( titledListHashtable );
                    list.Add( titledList );
                }
            }

            // Returns an array, so the IList handed back is fixed-size.
            return list.ToArray();
        }
        #endregion
    }
}
