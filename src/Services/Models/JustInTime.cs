using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Web users browsing now, so far today, and the most at once today (with when).
    /// </summary>
    public class WebSessionsData
    {
        public long CurrentWebSessions { get; set; }
        public long TotalWebSessions { get; set; }
        public long PeakWebSessions { get; set; }
        public DateTime PeakWebSessionsTimeStamp { get; set; }
    }

    /// <summary>
    /// Bytes down and up today, bytes per second down and up now, and the latency.
    /// </summary>
    public class LiveBandwidthData
    {
        public long TotalDownload { get; set; }
        public long TotalUpload { get; set; }
        public long DownloadThroughput { get; set; }
        public long UploadThroughput { get; set; }
        public long LatencyValue { get; set; }
    }

    /// <summary>
    /// A user holding a licence seat (Value: the user's name) and since when.
    /// </summary>
    public class LicensedUser
    {
        public string Value { get; set; }
        public DateTime TimeStamp { get; set; }
    }

    /// <summary>
    /// A policy and the requests it blocked since it became active.
    /// </summary>
    public class BlockingRule
    {
        public string Name { get; set; }
        public DateTime ActiveSince { get; set; }
        public long Hits { get; set; }
        public bool IsEnabled { get; set; }
    }

    /// <summary>
    /// Malicious-site, phishing-site and infected-file requests.
    /// </summary>
    public class WebSecurityStatus
    {
        public long TotalThreatAttempts { get; set; }
        public long TotalPhishAttempts { get; set; }
        public long TotalInfectionAttempts { get; set; }
    }

    /// <summary>
    /// An entity of a top list and its figure (bytes or users).
    /// </summary>
    public class TopEntity
    {
        public string Name { get; set; }
        public long Value { get; set; }
    }

    /// <summary>
    /// What a top list ranks.
    /// </summary>
    public enum TopCriteria
    {
        ByUser,
        ByWebCategory,
        ByWebApplication
    }

    /// <summary>
    /// What a top list ranks by.
    /// </summary>
    public enum TopMetric
    {
        ByUsers,
        ByBandwidth
    }
}
