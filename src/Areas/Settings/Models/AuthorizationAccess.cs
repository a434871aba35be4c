/*
 * Permission flags for one authorization rule: viewing dashboards, reports, settings, quarantine,
 * real-time traffic and quotas, and editing reports.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class AuthorizationAccess
    {
        public bool ViewDashboards { get; set; }
        public bool ViewReports { get; set; }
        public bool EditReports { get; set; }
        public bool ViewSettings { get; set; }
        public bool ViewQuarantine { get; set; }
        public bool ViewRealTimeTraffic { get; set; }
        public bool ViewQuotas { get; set; }
    }
}
