/*
 * Names a report by string ID and display name, tagged with its dashboard report type.
 */
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Models;

namespace LANDETRO.WebMonitor.UI.Models
{
    public class ReportInfo
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public DashboardReportType ReportType { get; set; }
    }
}
