using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Which direction of the traffic a bandwidth figure counts.
    /// </summary>
    public enum BandwidthType
    {
        All,
        DownloadOnly,
        UploadOnly
    }

    /// <summary>
    /// Which requests a bandwidth log keeps: all, or those that moved bytes in one direction.
    /// </summary>
    public enum BandwidthConstraints
    {
        None,
        NonZeroDownloadOnly,
        NonZeroUploadOnly
    }

    /// <summary>
    /// The headline of the bandwidth page: bytes down and up in the period, their average per
    /// period of the time scale, the busiest day, the projection to the whole current month and
    /// one point per period of the time scale.
    /// </summary>
    public class BandwidthNuggets
    {
        public long Download { get; set; }
        public long Upload { get; set; }
        public double DownloadAverage { get; set; }
        public double UploadAverage { get; set; }
        public DateTime PeakDay { get; set; }
        public long PeakDayBandwidth { get; set; }
        public double ProjectedDownload { get; set; }
        public double ProjectedUpload { get; set; }
        public IEnumerable<ChartData> DownloadChartData { get; set; }
        public IEnumerable<ChartData> UploadChartData { get; set; }
    }

    /// <summary>
    /// The bytes of one category, domain, site or user, each with its share of the period's total.
    /// </summary>
    public class BandwidthStatistic
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long Bandwidth { get; set; }
        public long Download { get; set; }
        public long Upload { get; set; }
        public double BandwidthPercent { get; set; }
        public double DownloadPercent { get; set; }
        public double UploadPercent { get; set; }
    }
}
