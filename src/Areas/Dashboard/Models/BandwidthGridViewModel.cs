/*
 * One bandwidth grid row: total, download and upload figures, each with its own percentage. All of
 * these are held as preformatted strings, while Index and ID stay numeric.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    using System;

    public class BandwidthGridViewModel
    {
        public Int64 Index { get; set; }

        public string Name { get; set; }

        public Int64 ID { get; set; }

        public string Bandwidth { get; set; }

        public string BandwidthPercentage { get; set; }

        public string Download { get; set; }

        public string DownloadPercentage { get; set; }

        public string Upload { get; set; }

        public string UploadPercentage { get; set; }
    }
}
