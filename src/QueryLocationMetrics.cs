/*
 * Extension methods over location metrics: one drops metrics by name, the other picks the most
 * recently displayed.
 */
using System.Linq;
using System.Collections.Generic;
using ChartboostMetrics;

public static class QueryLocationMetrics
{
    public static IEnumerable<LocationMetric> Exclude(this IEnumerable<LocationMetric> metrics, params string[] names)
    {
        return metrics.Where(metric => !names.Contains(metric.Name));
    }

    public static LocationMetric FindMostRecent(this IEnumerable<LocationMetric> metrics)
    {
        // DefaultIfEmpty(null) makes an empty sequence return null rather than throw.
        return metrics.OrderByDescending(metric => metric.TimeLastDisplayed).DefaultIfEmpty(null).First();
    }
}
