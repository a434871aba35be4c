/*
 * One quarantine grid row: identity, URL, policy type and date held as strings, plus four Int32
 * counts for quarantined, security, filter and download.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    using System;

    public class QuarantineGridLine
    {
        public Int32 Id { get; set; }

        public String Ip { get; set; }

        public String User { get; set; }

        public String Url { get; set; }

        public String PolicyType { get; set; }

        /// <summary>
        /// Date is text, so its format is fixed by whoever fills the row.
        /// </summary>
        public String Date { get; set; }

        public String Name { get; set; }

        public Int32 Quarantined { get; set; }

        public Int32 Security { get; set; }

        public Int32 Filter { get; set; }

        public Int32 Download { get; set; }
    }
}
