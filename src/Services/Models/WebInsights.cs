using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// What an insight sums: the metric, over the period of the time scale, of the users the
    /// viewer may see (null or empty: all).
    /// </summary>
    public class WebInsightsFilter
    {
        public TimeScale TimeScale { get; set; }
        public Metric Metrics { get; set; }
        public IEnumerable<long> ViewDataForUsers { get; set; }
    }

    /// <summary>
    /// The measure of an insight.
    /// </summary>
    public enum Metric
    {
        Bandwidth,
        Download,
        Upload
    }

    /// <summary>
    /// The sum of an insight's metric over its period.
    /// </summary>
    public class NuggetValue
    {
        public long Total { get; set; }
    }
}
