/*
 * Source filter for dashboard reports: everything, websites or applications.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    public enum DashboardReportSourceType
    {
        All,
        Websites,
        Applications
    }
}
