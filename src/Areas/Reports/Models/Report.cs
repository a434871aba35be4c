/*
 * Full report definition that builds on ReportBase with a record limit, template and type details,
 * and the nested filter, schedule and distribution settings edited together.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;
using LANDETRO.WebMonitor.UI.Infrastructure;

namespace LANDETRO.WebMonitor.UI.Areas.Reports.Models
{
    public class Report : ReportBase
    {
        /// <summary>
        /// The bounds 10 and 10000 are passed to WebMonitorRange for the record limit.
        /// </summary>
        [WebMonitorRange(10,10000)]
        [Display(Name = "record limit")]
        [WebMonitorRequired]
        public int RecordSetLimit { get; set; }
        public string Version { get; set; }
        public string TemplateID { get; set; }
        public ReportType Type { get; set; }
        public bool IsSearchReport { get; set; }
        public bool IsFilterableByContentType { get; set; }

        public ReportFilter Filter { get; set; }
        public ReportSchedule Schedule { get; set; }
        public ReportDistribution Distribution { get; set; }
    }
}
