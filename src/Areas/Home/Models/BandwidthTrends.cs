/*
 * View model for the bandwidth trends widget: four preformatted size or throughput strings, plus
 * latency as a raw number.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Home.Models
{
    public class BandwidthTrends
    {
        public string TotalDownload { get; set; }
        public string TotalUpload { get; set; }
        public string DownloadThroughput { get; set; }
        public string UploadThroughput { get; set; }
        public long Latency { get; set; }
    }
}
