using System.Web;

namespace LANDETRO.WebMonitor.UI.Areas.Reports.Models
{
    /// <summary>
    /// How often a scheduled report runs, from once to monthly.
    /// </summary>
    public enum ReportScheduleType
    {
        Once,
        Daily,
        Weekly,
        Monthly
    }
}
