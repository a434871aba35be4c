using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Service-side counterpart of Areas.Reports.Models.ReportHistory, mapped by AutoMapper (see MvcApplication.InitMapper).
    /// </summary>
    public class ReportHistory
    {
        public DateTime GenerationDate { get; set; }
        public ExportType ExportType { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Path { get; set; }
    }
}
