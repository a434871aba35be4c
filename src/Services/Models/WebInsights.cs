using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// What an insight asks of the logged traffic: the time scale, the measure, and the users the
    /// viewer may see (null or empty: all).
    /// </summary>
    public class WebInsightsFilter
    {
        public TimeScale TimeScale { get; set; }
        public Metric Metrics { get; set; }
        public IEnumerable<long> ViewDataForUsers { get; set; }
    }

    /// <summary>
    /// The measures of the insights: bytes (Bandwidth = down + up), requests (Hits, BlockedHits,
    /// SecurityHits: requests with a security verdict, UnProductiveHits: requests to unproductive
    /// categories) and surf time in minutes.
    /// </summary>
    public enum Metric
    {
        Bandwidth,
        Download,
        Upload,
        SecurityHits,
        BlockedHits,
        SurfTime,
        UnProductiveHits,
        Hits
    }

    /// <summary>
    /// The week (Sunday to Saturday) a week report covers.
    /// </summary>
    public enum WeekType
    {
        ThisWeek,
        PreviousWeek
    }

    /// <summary>
    /// A metric's total and its two parts: websites and applications, or (SecurityHits) malicious
    /// or phishing sites and infected files.
    /// </summary>
    public class InsightValue
    {
        public long Total { get; set; }
        public long SitesorMalicious { get; set; }
        public long AppsOrInfected { get; set; }
    }

    /// <summary>
    /// One point of a trend: the start of its hour, day, week or month; the total (Series0) and
    /// its two parts (download and upload for bandwidth, else websites and applications).
    /// </summary>
    public class InsightTrend
    {
        public DateTime TimeStamp { get; set; }
        public long Series0 { get; set; }
        public long Series1 { get; set; }
        public long Series2 { get; set; }
    }

    /// <summary>
    /// A user's total of a metric, with its website and application parts (Values Item1..Item3).
    /// </summary>
    public class TopUserInsight
    {
        public long ID { get; set; }
        public string UserName { get; set; }
        public Tuple<long, long, long> Values { get; set; }
    }

    /// <summary>
    /// A user's requests to unproductive categories, in total and by category.
    /// </summary>
    public class TopUnproductiveUserInsight
    {
        public long ID { get; set; }
        public string UserName { get; set; }
        public long Value { get; set; }
        public IEnumerable<UnproductiveCategoryInsight> UnproductiveCategoryData { get; set; }
    }

    public class UnproductiveCategoryInsight
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public long Value { get; set; }
    }
}
