/*
 * Record of one generated output: when it was produced, its export format, the date range it
 * covers and the path where it is stored.
 */
using System;
using System.Web;

namespace LANDETRO.WebMonitor.UI.Areas.Reports.Models
{
    public class ReportHistory
    {
        public DateTime GenerationDate { get; set; }
        public ExportType ExportType { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Path { get; set; }
    }
}
