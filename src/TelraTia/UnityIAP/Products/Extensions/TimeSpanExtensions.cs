using System;

namespace TelraTia.UnityIAP.Products.Extensions
{
    /// <summary>
    /// Months in a subscription duration, counted as SubscriptionsConfiguration builds them (a year of 365 days, a month of 30).
    /// </summary>
    public static class TimeSpanExtensions
    {
        private const int DAYS_PER_YEAR = 365;
        private const int DAYS_PER_MONTH = 30;

        public static int GetTotalMonths(this TimeSpan duration)
        {
            int days = (int)duration.TotalDays;
            return (days / DAYS_PER_YEAR) * 12 + (days % DAYS_PER_YEAR) / DAYS_PER_MONTH;
        }
    }
}
