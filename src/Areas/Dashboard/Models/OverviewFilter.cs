/*
 * Lists the four things a dashboard overview can be filtered by.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public enum OverviewFilter
    {
        Category,
        User,
        Site,
        Policy
    }
}
