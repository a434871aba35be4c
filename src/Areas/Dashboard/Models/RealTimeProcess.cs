/*
 * One live connection row: unsigned ID and KillPass values, a display index, client and URL
 * details, and status and transfer sizes held as text.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public class RealTimeProcess
    {
        public uint ID { get; set; }

        public uint KillPass { get; set; }

        public int Index { get; set; }

        public string IP { get; set; }

        public string User { get; set; }

        public string Url { get; set; }

        /// <summary>
        /// This is set separately from Url, and nothing here derives it.
        /// </summary>
        public string ShortUrl { get; set; }

        public string Status { get; set; }

        public string Downloaded { get; set; }

        public string Uploaded { get; set; }
    }
}
