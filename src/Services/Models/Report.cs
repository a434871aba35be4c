/*
 * Extends the listed report definition with what a report needs in order to run: its filter,
 * schedule, distribution and kind, plus a record limit and template details.
 */
using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Service-side counterpart of Areas.Reports.Models.Report, mapped by AutoMapper (see MvcApplication.InitMapper).
    /// </summary>
    public class Report : ReportBase
    {
        public int RecordSetLimit { get; set; }
        public string Version { get; set; }
        public string TemplateID { get; set; }
        public bool IsSearchReport { get; set; }
        public bool IsFilterableByContentType { get; set; }
        /// <summary>
        /// Filter, Schedule and Distribution are separate objects and stay null until they are set.
        /// </summary>
        public ReportFilter Filter { get; set; }
        public ReportSchedule Schedule { get; set; }
        public ReportDistribution Distribution { get; set; }
        public ReportType Type { get; set; }
    }
}
