/*
 * Derives subscription and trial lengths from store product identifiers using a configurable regex
 * with named groups. ParseDuration reads the groups years, months, days, hours, minutes and
 * seconds, and ParseTrialDuration reads the same names prefixed with "trial". Each absent group
 * counts as zero. The parts are summed into one TimeSpan, with a year taken as 365 days and a
 * month as 30.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TelraTia.UnityIAP.Configurations
{
    [Serializable]
    public class SubscriptionsConfiguration
    {
        private const string TRIAL_GROUP_NAME_PREFIX = "trial";
        [Tooltip("The regex pattern used to parse subscription (and/or trial) durations.")]
        [SerializeField]
        private string m_StoreSpecificIDPattern = @"(?<months>\d+)month(s)?(.trial(?<trialdays>\d+))?";

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            Type type = GetType();

            builder.AppendFormat("{0} ", type.Name);
            builder.Append("(");
            {
                builder.AppendFormat("StoreSpecificIDPattern=\"{0}\"", m_StoreSpecificIDPattern);
            }
            builder.Append(")");

            return (builder.ToString());
        }
        /// <summary>
        /// Parses a string for a subscription duration.
        /// </summary>
        /// <param name="productID">The product identifier.</param>
        /// <returns>A <see cref="TimeSpan"/> with the parsed duration.</returns>
        public TimeSpan ParseDuration(string productID)
        {
            return ParseDurations(productID, m_StoreSpecificIDPattern);
        }
        /// <summary>
        /// Parses a string for a trial subscription duration.
        /// </summary>
        /// <param name="productID">The product identifier.</param>
        /// <returns>A <see cref="TimeSpan"/> with the parsed trial duration.</returns>
        public TimeSpan ParseTrialDuration(string productID)
        {
            return ParseDurations(productID, m_StoreSpecificIDPattern, TRIAL_GROUP_NAME_PREFIX);
        }

        /// <summary>
        /// A null or empty productID, or a pattern that does not match, gives TimeSpan.Zero.
        /// </summary>
        private static TimeSpan ParseDurations(string productID, string pattern, string groupNamePrefix = "")
        {
            TimeSpan result = new TimeSpan();

            if (string.IsNullOrEmpty(productID) == false)
            {
                // The regex is built from the pattern on every call, so an edited
                // m_StoreSpecificIDPattern takes effect immediately; an invalid pattern throws
                // here.
                Regex regex = new Regex(pattern);
                Match match = regex.Match(productID);

                if (match.Success)
                {
                    GroupCollection groups = match.Groups;

                    // GroupCollection returns an unsuccessful group for a name the pattern lacks,
                    // so units the pattern does not define fall back to zero rather than failing.
                    Group yearsGroup = groups[groupNamePrefix + DurationGroupNames.YEARS];
                    int yearDurations = yearsGroup.Success ? int.Parse(yearsGroup.Value) : 0;

                    Group monthsGroup = groups[groupNamePrefix + DurationGroupNames.MONTHS];
                    int monthDurations = monthsGroup.Success ? int.Parse(monthsGroup.Value) : 0;

                    Group daysGroup = groups[groupNamePrefix + DurationGroupNames.DAYS];
                    int dayDurations = daysGroup.Success ? int.Parse(daysGroup.Value) : 0;

                    Group hoursGroup = groups[groupNamePrefix + DurationGroupNames.HOURS];
                    int hourDurations = hoursGroup.Success ? int.Parse(hoursGroup.Value) : 0;

                    Group minutesGroup = groups[groupNamePrefix + DurationGroupNames.MINUTES];
                    int minuteDurations = minutesGroup.Success ? int.Parse(minutesGroup.Value) : 0;

                    Group secondsGroup = groups[groupNamePrefix + DurationGroupNames.SECONDS];
                    int secondDurations = secondsGroup.Success ? int.Parse(secondsGroup.Value) : 0;

                    // Worked example with the default pattern: "premium_3months.trial7" gives
                    // months 3 and trialdays 7, so ParseDuration returns 90 days and
                    // ParseTrialDuration returns 7 days. "1month" gives 30 days and a zero trial.
                    result = new TimeSpan(
                        (365 * yearDurations) + (30 * monthDurations) + dayDurations,
                        hourDurations,
                        minuteDurations,
                        secondDurations
                        );
                }
            }

            return (result);
        }

        private static class DurationGroupNames
        {
            public const string DAYS = "days";
            public const string HOURS = "hours";
            public const string MINUTES = "minutes";
            public const string MONTHS = "months";
            public const string SECONDS = "seconds";
            public const string YEARS = "years";
        }
    }
}
