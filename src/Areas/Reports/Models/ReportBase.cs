/*
 * Fields shared by every report listing: identifiers, the user-entered name, display text for
 * schedule, period and last run, and template and starred flags.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;
using LANDETRO.WebMonitor.UI.Infrastructure;

namespace LANDETRO.WebMonitor.UI.Areas.Reports.Models
{
    public class ReportBase
    {
        public string ID { get; set; }
        public string SourceID { get; set; }

        /// <summary>
        /// The name carries a required marker and a 255-character cap.
        /// </summary>
        [WebMonitorStringLength(255)]
        [WebMonitorRequired]
        [Display(Name = "Report Name")]
        public string Name { get; set; }

        /// <summary>
        /// Conversion.ConvertReportBase fills these three fields with localized text, or the raw
        /// code when no resource matches.
        /// </summary>
        public string ScheduleString { get; set; }
        public string ReportPeriodString { get; set; }
        public string LastRun { get; set; }
        public bool Template { get; set; }
        public bool Starred { get; set; }
    }
}
