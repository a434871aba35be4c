/*
 * Preset report date ranges, plus a Custom choice.
 */
using System.Web;

namespace LANDETRO.WebMonitor.UI.Areas.Reports.Models
{
    public enum ReportDateRangeType
    {
        Today,
        Yesterday,
        ThisWeek,
        LastWeek,
        ThisMonth,
        LastMonth,
        Custom
    }
}
