/*
 * Pairs a segmentation group ID with the country codes it covers; the class is serializable for
 * the Inspector and can be printed for logs.
 */
using System.Text;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TelraTia.UnityIAP.Analytics
{
    #region UserSegmentationGroup
    [Serializable]
    public class UserSegmentationGroup
    {
        /// <summary>
        /// Returns the backing array itself, so callers can overwrite entries, but adding or
        /// removing through the IList throws because arrays have a fixed size.
        /// </summary>
        public IList<string> Countries { get { return (m_Countries); } }
        public string ID { get { return (m_ID); } }
        /// <summary>
        /// The segmentation group ID (e.g., "A", "B", "C", etc.).
        /// </summary>
        [Tooltip("The segmentation group ID (e.g., \"A\", \"B\", \"C\", etc.). This value will be appended to product bundle IDs.")]
        [SerializeField]
        private string m_ID = string.Empty;
        /// <summary>
        /// The country codes (ISO 3166-2) of regions affected by the segmentation group.
        /// </summary>
        [Tooltip("The country codes (ISO 3166-2) of regions affected by the segmentation group.")]
        [SerializeField]
        private string[] m_Countries = Defaults.COUNTRIES;

        /// <summary>
        /// Stores the given array without copying it, so later changes the caller makes to that
        /// array show up in Countries.
        /// </summary>
        public UserSegmentationGroup(string id, string[] countries)
        {
            m_Countries = countries;
            m_ID = id;
        }
        // PRAGMA MARK - Internal
        /// <summary>
        /// Common fallback/backing field values.
        /// </summary>
        public static class Defaults
        {
            public const string ID = "";
            /// <summary>
            /// This shared empty array is the default for m_Countries, so a group created in the
            /// Inspector covers no country until codes are entered.
            /// </summary>
            public static readonly string[] COUNTRIES = { };
        }
        /// <summary>
        /// Settings configuration keys associated with this configuration.
        /// </summary>
        private static class Keys
        {
            public const string COUNTRIES = "Countries";
            public const string ID = "ID";
        }

        // PRAGMA MARK - System.Object
        public override string ToString()
        {
            // Example output: UserSegmentationGroup (Countries=[US, CA], ID="A"). Keys supplies
            // only these labels.
            StringBuilder builder = new StringBuilder();
            Type type = GetType();

            builder.AppendFormat("{0} ", type.Name);
            builder.Append("(");
            {
                builder.AppendFormat("{0}=[{1}], ", Keys.COUNTRIES, string.Join(", ", m_Countries));
                builder.AppendFormat("{0}=\"{1}\"", Keys.ID, m_ID);
            }
            builder.Append(")");

            return (builder.ToString());
        }
    }
    #endregion // UserSegmentationGroup
}
