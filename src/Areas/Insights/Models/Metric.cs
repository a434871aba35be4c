/*
 * Eight insight metrics with explicit values 0 to 7, so their numbers stay fixed even if members
 * move.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Insights.Models
{
    public enum Metric
    {
        Bandwidth = 0,
        Download = 1,
        Upload = 2,
        SecurityHits = 3,
        BlockedHits = 4,
        SurfTime = 5,
        UnProductiveHits = 6,
        Hits = 7
    }
}
