/*
 * Lists the four ways a dashboard overview can group its figures.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public enum OverviewType
    {
        ByActivity,
        ByBandwidth,
        ByFilter,
        BySearches
    }
}
