/*
 * Carries the settings that InsightsDrillDownHelper turns into a drill-down URL. The dates are
 * strings placed into route values as they are. A UserID or CategoryID of zero means no filter, so
 * that key is left out of the link.
 */
using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Insights.Models
{
    /// <summary>
    /// Class encapsulating settings for activity drill down
    /// </summary>
    public class DrillDownData
    {
        public InsightType InsightType { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public InsightTimeScale TimeScale { get; set; }
        public GridType DashBoardGridType { get; set; }
        public ActivityType ActivityType { get; set; }
        public long UserID { get; set; }
        public long CategoryID { get; set; }
    }
}
