/*
 * Converts between UTC DateTime values and whole Unix-epoch seconds.
 */
namespace Landano.Advertisements.Utilities
{
    using System;

    public static class AdUtils
    {
        public static double GetSecondsSinceDisplayed(double lastShownTime)
        {
            DateTime lastShownDate = FromUnixTimeStamp(lastShownTime);
            // Truncation drops the fraction, so an ad shown 90.6 seconds ago gives 90.
            double secondsSinceDisplayed = (DateTime.UtcNow - lastShownDate).TotalSeconds;
            return secondsSinceDisplayed.TruncateDouble();
        }

        public static double GetUnixTimestamp()
        {
            DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            double unixTimeStamp = (DateTime.UtcNow - origin).TotalSeconds;
            // Truncated to whole seconds, the same unit that GetSecondsSinceDisplayed takes back.
            return unixTimeStamp.TruncateDouble();
        }

        public static DateTime FromUnixTimeStamp(double timestamp)
        {
            var basedDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return basedDateTime.AddSeconds(timestamp);
        }
    }
}
